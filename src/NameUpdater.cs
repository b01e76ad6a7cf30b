/*
 * Component whose Update and OnDisable are empty, so it does nothing at runtime.
 */
using UnityEngine;

public class NameUpdater : MonoBehaviour {

	void Update () {
		
	}

    private void OnDisable()
    {
       
    }
}
