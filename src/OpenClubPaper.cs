/*
 * Starts MovedWeelBlocksController rotating, then each frame lowers the clip rectangle's y by
 * speedMove per second until it reaches zero.
 */
using UnityEngine;
using System.Runtime;

public class OpenClubPaper : MonoBehaviour
{
	MoveDirection move;
	tk2dClippedSprite component;
	public float speedMove = 10f;

	void Start ()
	{
		move = MoveDirection.Down;
		component = GetComponent<tk2dClippedSprite> ();
		Singleton<MovedWeelBlocksController>.Instance.SendRotate (true);
	}

	void Update ()
	{
		if (move == MoveDirection.Down) {
			if (component != null) {
				Rect clipRect = component.ClipRect;
				// For example, y at 0.05 with a 0.1 step becomes -0.05, and is clamped to 0 and
				// stopped on the following frame.
				if (clipRect.y > 0) {
					clipRect.y -= Time.deltaTime * speedMove;
				} else {
					clipRect.y = 0;
					move = MoveDirection.None;
				}	
				component.ClipRect = clipRect;
			}
		}
	}
}
