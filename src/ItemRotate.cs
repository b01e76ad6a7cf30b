using UnityEngine;

/// <summary>
/// A lobby wheel: turns about z at speed degrees a second while rotating.
/// </summary>
public class ItemRotate : MonoBehaviour
{
	public float speed = 90f;
	private bool rotate;

	public void SendRotate (bool rotate)
	{
		this.rotate = rotate;
	}

	void Update ()
	{
		if (rotate) {
			transform.Rotate (0, 0, -speed * Time.deltaTime);
		}
	}
}
