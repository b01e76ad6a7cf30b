/*
 * Holds a room id and server id on an object kept alive across scene loads.
 */
using UnityEngine;

public class FakeReset : MonoBehaviour
{
	public string roomId = string.Empty;
	public int serverId;

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}
}
