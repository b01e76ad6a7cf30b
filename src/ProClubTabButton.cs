/*
 * One tab of a tab strip. Clicking an inactive tab raises the static OnChangeToggle event, shows
 * its data and active look, and marks it active. Disable reverses this for an active tab. A tab
 * marked active in the inspector shows its data at Start.
 */
using UnityEngine;

public class ProClubTabButton : MonoBehaviour
{
    public delegate void ChangeToggleDelegate(ProClubTabButton button);
    public static event ChangeToggleDelegate OnChangeToggle;

    public GameObject startState;
    public GameObject activState;
    public GameObject data;
    public bool isActive;

    private tk2dUIItem button;

    private void Start()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += Click;
        if (isActive)
        {
            data.SetActive(true);
        }
    }

    private void OnEnable()
    {
        // Start runs once: shown again, the tab takes back the handler that OnDisable removed.
        if (button != null)
            button.OnClick += Click;
    }

    private void OnDisable()
    {
        button.OnClick -= Click;
    }

    private void Click()
    {
        if (isActive)
            return;

        // Raised before isActive is set, so a listener that disables every active tab leaves this
        // one alone.
        ChangeToggle(this);
        data.SetActive(true);
        activState.SetActive(true);
        if (startState.activeInHierarchy)
        {
            startState.SetActive(false);
        }
        isActive = true;
    }

    private void ChangeToggle(ProClubTabButton button)
    {
        if (OnChangeToggle != null)
            OnChangeToggle(button);
    }

    public void Disable()
    {
        if (isActive)
        {
            activState.SetActive(false);
            startState.SetActive(true);
            data.SetActive(false);
            isActive = false;
        }
    }

}
