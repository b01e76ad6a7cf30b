/*
 * Sends a buddy request for playerId when the attached tk2dUIItem is clicked; playerId is set from
 * code, since it is hidden from the inspector.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dUIItem))]
public class InviteBuddyButton : MonoBehaviour {

	private tk2dUIItem component;

    [HideInInspector]
    public string playerId;


	void OnEnable() {
		component = GetComponent<tk2dUIItem>();
		component.OnClick += OnClick;
	}

	void OnDisable() {
        component.OnClick -= OnClick;
	}

	private void OnClick() {
        Provider.Instance.ConnectionManager.SendBuddyRequest(playerId);
	}
}
