/*
 * Logs the user out in order: it ends any Facebook session, wipes PlayerPrefs while keeping the
 * Firebase token and the poker type, resets the root canvas, and reloads the StartGame scene one
 * frame later.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;

public class FacebookLogout : MonoBehaviour
{
    public void Click()
    {
        Logout();
    }

    private void Logout()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        // The token is read before DeleteAll so it can be written back afterwards; otherwise the
        // wipe would erase it along with everything else.
        var haveToken = PlayerPrefs.HasKey("FirebaseToken");
        string firebaseToken = string.Empty;
        if (haveToken)
        {
            firebaseToken = PlayerPrefs.GetString("FirebaseToken");
        }
        var type = Singleton<PlayerHolder>.Instance.pokerType;
        PlayerPrefs.DeleteAll();
        Singleton<PlayerHolder>.Instance.pokerType = type;
        if (haveToken)
        {
            PlayerPrefs.SetString("FirebaseToken", firebaseToken);
        }
        PlayerPrefs.SetInt("FirebaseInit", 1);
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();
        StartCoroutine(WaitAndLogout());
    }

    private IEnumerator WaitAndLogout()
    {
        yield return new WaitForEndOfFrame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("StartGame");
    }
}
