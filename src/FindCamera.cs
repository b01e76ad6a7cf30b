/*
 * On Start, points this object's tk2dCameraAnchor at the camera tagged as main.
 */
using UnityEngine;

public class FindCamera : MonoBehaviour 
{
	void Start()
	{
		GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.GetComponent<Camera>();	
	}
}
