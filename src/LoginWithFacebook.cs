/*
 * Tap handler that resets the local session and returns to the StartGame scene. Login wipes every
 * PlayerPrefs key except the Firebase token and assigns the current pokerType back. It then resets
 * the root canvas and loads the scene after the frame ends. Click also detaches the application
 * manager's Firebase token and message handlers. Logout repeats Login's steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Messaging;

public class LoginWithFacebook : MonoBehaviour
{
    public void Click()
    {
        Login();
        FirebaseMessaging.TokenReceived -= Provider.Instance.ApplicationManager.OnTokenReceived;
        FirebaseMessaging.MessageReceived -= Provider.Instance.ApplicationManager.OnMessageReceived;
    }

    private void Login()
    {
        string pokerType = Singleton<PlayerHolder>.Instance.pokerType;

        // The token is read before DeleteAll and written back after it, so it is the only stored
        // key kept.
        bool hasToken = PlayerPrefs.HasKey("FirebaseToken");
        string token = string.Empty;
        if (hasToken)
        {
            token = PlayerPrefs.GetString("FirebaseToken");
        }

        PlayerPrefs.DeleteAll();
        Singleton<PlayerHolder>.Instance.pokerType = pokerType;
        if (hasToken)
        {
            PlayerPrefs.SetString("FirebaseToken", token);
        }
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();
        StartCoroutine(WaitAndLogout());
    }

    private void Logout()
    {
        string pokerType = Singleton<PlayerHolder>.Instance.pokerType;

        bool hasToken = PlayerPrefs.HasKey("FirebaseToken");
        string token = string.Empty;
        if (hasToken)
        {
            token = PlayerPrefs.GetString("FirebaseToken");
        }

        PlayerPrefs.DeleteAll();
        Singleton<PlayerHolder>.Instance.pokerType = pokerType;
        if (hasToken)
        {
            PlayerPrefs.SetString("FirebaseToken",token);
        }
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();
        StartCoroutine(WaitAndLogout());
    }

    private IEnumerator WaitAndLogout()
    {
        // Waiting for the end of the frame lets the rest of Click, including detaching the
        // Firebase handlers, finish before the scene changes.
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene("StartGame");
    }

}
