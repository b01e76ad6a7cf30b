/*
 * Support ticket form. Enabling it wires the drop-down and send buttons and prefills the user's
 * email. Sending validates email, category and details, converts the category label to its API
 * name, submits the ticket through the connection manager and closes the popup. If a check fails,
 * a message popup names the first failing field and nothing is sent.
 */
using UnityEngine;

public class SendSupportTicket : MonoBehaviour
{
    public tk2dUIItem sendButton;
    public tk2dUIItem dropButton;
    public tk2dTextMesh email;
    public tk2dTextMesh category;
    public tk2dTextMesh details;
    public GameObject dropMenu;

    private void OnEnable()
    {
        dropButton.OnClick += ShowDropMenu;
        sendButton.OnClick += SendButtonClick;


        // email is null-checked here, but CheckFields and SendButtonClick read email.text
        // directly, so the field must be assigned before anything can be sent.
        if (email!=null)
        {
            email.text = Singleton<DirectoryHolder>.Instance.userData.email;
        }
    }

    private void OnDisable()
    {
        dropButton.OnClick -= ShowDropMenu;
        sendButton.OnClick -= SendButtonClick;
    }

    private void ShowDropMenu()
    {
        if (!dropMenu.activeInHierarchy)
        {
            dropMenu.SetActive(true);
        }
        else
        {
            dropMenu.SetActive(false);
        }
    }

    private void SendButtonClick()
    {
        if (CheckFields())
        {
            // The category is converted only after CheckFields, which checks just that the label
            // is non-empty.
            Provider.Instance.ConnectionManager.SendSupportTicket(details.text, ConvertCategory(category.text), email.text);
            Singleton<PopupViewManager>.Instance.ClosePopup();
        }
    }

    /// <summary>
    /// Convert the category to API compatible format
    /// </summary>
    /// <param name="text">From drop menu</param>
    /// <returns>API compatible name for category</returns>
    private string ConvertCategory(string text)
    {
        string category = string.Empty;
        switch(text)
        {
            case "Customer Support":
                category = "customer";
                break;
            case "Purchases":
                category = "purchases";
                break;
            case "Feedback":
                category = "feedback";
                break;
            case "Connections":
                category = "connections";
                break;
            case "Other":
                category = "other";
                break;
            // An unrecognised label is logged and sent as an empty category; it does not block the
            // ticket.
            default:
                Debug.Log("ConvertCategory error: " + text);
                break;
        }
        return category;
    }

    /// <summary>
    /// Check all fields in help menu
    /// </summary>
    /// <returns>true - if everything is fine. false - in other case</returns>
    private bool CheckFields()
    {
        // Checks run in the order email, category, details and stop at the first failure, so only
        // one message popup opens.
        if(IsEmail(email.text) == false)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Wrong E-mail!");
            return false;
        }
        if(string.IsNullOrEmpty(category.text))
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Empty Category!");
            return false;
        }
        if(string.IsNullOrEmpty(details.text))
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Empty Details!");
            return false;
        }
        return true;
    }

    private bool IsEmail(string text)
    {
        if(text.Contains("@"))
        {
            int i = text.IndexOf("@");
            if (text.Substring(i).Contains("."))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
