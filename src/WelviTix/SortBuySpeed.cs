/*
 * Flips RoomsViewManager's speed between Fast and Slow on each click and reapplies the room
 * filter. It then colours the matching label green and the other black.
 */
using UnityEngine;
using System.Collections;

namespace WelviTix
{
	public class SortBuySpeed : MonoBehaviour
	{
		[SerializeField]
		private tk2dTextMesh slowText;

		[SerializeField]
		private tk2dTextMesh fastText;

		tk2dUIItem component;

		void OnEnable ()
		{
			if (component == null) {
				component = GetComponent<tk2dUIItem> ();
			}
			if (component != null) {
				component.OnClick += OnClick;
			}
		}
		
		void OnDisable ()
		{
			if (component != null) {
				component.OnClick -= OnClick;
			}
		}
		
		/// <summary>
		/// Waits for the end of the first frame, so the colouring reads the speed after that
		/// frame's other Start calls have run.
		/// </summary>
		IEnumerator Start ()
		{
			yield return new WaitForEndOfFrame ();
			TextColor ();
		}
		
		private void OnClick ()
		{
			// Any value other than Fast switches to Fast, so a first click from an unset speed
			// selects Fast.
			if (SingletonCustom<RoomsViewManager>.Instance.speed == Speed.Fast) {
				SingletonCustom<RoomsViewManager>.Instance.speed = Speed.Slow;
			} else {
				SingletonCustom<RoomsViewManager>.Instance.speed = Speed.Fast;
			}
			
			SingletonCustom<RoomsViewManager>.Instance.SetFilter ();
			TextColor ();
		}
		
		private void TextColor ()
		{
			// Every non-Fast value is shown as slow.
			if (SingletonCustom<RoomsViewManager>.Instance.speed == Speed.Fast) {
				slowText.color = Color.black;
				fastText.color = Color.green;
			} else {
				slowText.color = Color.green;
				fastText.color = Color.black;
			}
		}
	}
}
