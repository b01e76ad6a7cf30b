/*
 * Opens the create-room popup when the attached tk2d UI item is clicked; the handler is subscribed
 * while the object is enabled and removed when it is disabled.
 */
namespace ElraTor
{
	using UnityEngine;

	public class CreateRoom : MonoBehaviour
	{
		tk2dUIItem component;
        
		#region Unity Methods

		void OnEnable()
		{
			component = GetComponent<tk2dUIItem>();
			if (component != null)
				component.OnClick += OnClick;
		}

		void OnDisable()
		{
			if (component != null)
				component.OnClick -= OnClick;
		}

		void OnClick()
		{
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CreateRoom);
		}

		#endregion
	}
}
