/*
 * Slides the object down at speedMove units per second until its local y passes -45. It then
 * clamps y there and stops.
 */
using UnityEngine;

public class RollerMove : MonoBehaviour
{
	MoveDirection move;
	public float speedMove = 10f;

	void Start ()
	{
		move = MoveDirection.Down;
	}

	void Update ()
	{
		if (move == MoveDirection.Down) {
			Vector3 pos = transform.localPosition;
			pos.y -= speedMove * Time.deltaTime;
			if (pos.y < -45) {
				pos.y = -45;
				move = MoveDirection.None;

				// Both wheel controllers are told to stop only once, because move becomes None in
				// the same frame.
				Singleton<MovedWeelBlocksController>.Instance.SendRotate (false);
				Singleton<LobbyWeelController>.Instance.SendRotate (false);
			}

			transform.localPosition = pos;
		}
	}
}
