/*
 * Settings panel that shows and toggles sound and vibration and handles the Facebook logout
 * action. OnEnable reads the current audio state and the Vibration preference and redraws both
 * buttons without saving. The click handlers flip the cached state and redraw with saving turned
 * on. Sound is persisted through the user settings and a volume request to the connection manager;
 * vibration is stored only in PlayerPrefs.
 */
using Facebook.Unity;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class ProfileSettings : MonoBehaviour
{
    /// <summary>
    /// Cached on/off state for each button. soundState and vibrationState start as On and are
    /// overwritten in OnEnable.
    /// </summary>
    enum State
    {
        On,
        Off
    }

    [SerializeField]
    private Text soundButtonText = null;
    [SerializeField]
    private GameObject soundButtonSpriteDisable = null;
    [SerializeField]
    private Image soundIcon = null;

    [SerializeField]
    private Text vibrationButtonText = null;
    [SerializeField]
    private GameObject vibrationButtonDisable = null;
    [SerializeField]
    private Image vibrationIcon = null;

    private State soundState = State.On;
    private State vibrationState = State.On;

    private void OnEnable()
    {
        Debug.Log("AudioManager.Instance.State: " + Singleton<AudioManager>.Instance.State);
        if (Singleton<AudioManager>.Instance.State == AudioState.PlayAll)
        {
            SetSoundState(State.On, false);
        }
        else
        {
            SetSoundState(State.Off, false);
        }

        // GetInt returns 0 when the Vibration key has never been written, so vibration shows as
        // off until it is first saved as on.
        if (PlayerPrefs.GetInt("Vibration") == 0)
        {
            SetVibratiomState(State.Off, false);
        }
        else
        {
            SetVibratiomState(State.On, false);
        }
    }

    private void OnDisable()
    {

    }

    public void OnSoundClick()
    {
        // The toggle is decided by the cached soundState, not by AudioManager, so it depends on
        // OnEnable having synced the two.
        if (soundState == State.On)
        {
            SetSoundState(State.Off, true);
            // AudioManager is switched only after SetSoundState has already saved the volume and
            // sent the request.
            Singleton<AudioManager>.Instance.State = AudioState.MuteAll;
        }
        else
        {
            SetSoundState(State.On, true);
            Singleton<AudioManager>.Instance.State = AudioState.PlayAll;
        }
    }

    public void OnVibrationClick()
    {
        if (vibrationState == State.On)
        {
            SetVibratiomState(State.Off, true);
        }
        else
        {
            SetVibratiomState(State.On, true);
        }
    }

    public void FacebookLogout()
    {
        // LoginType 1 opens the Facebook help popup in place of Settings and detaches
        // ApplicationManager's Firebase token and message handlers. Any other value hands off to
        // the LoginWithFacebook component, which must sit on this same GameObject.
        if (PlayerPrefs.GetInt("LoginType") == 1)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.HelpFacebook);
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.Settings);
            FirebaseMessaging.TokenReceived -= Provider.Instance.ApplicationManager.OnTokenReceived;
            FirebaseMessaging.MessageReceived -= Provider.Instance.ApplicationManager.OnMessageReceived;
        }
        else
        {
            gameObject.GetComponent<LoginWithFacebook>().Click();
        }
    }

    /// <summary>
    /// Set the vibration state
    /// </summary>
    /// <param name="state">New state</param>
    /// <param name="save">Need to save new state in prefs</param>
    private void SetVibratiomState(State state, bool save)
    {
        // Each branch sets the label, shows or hides the disabled overlay and sets the icon alpha:
        // 1 when on, 0.37 when off. When saving, the Vibration pref is stored as 1 for on and 0
        // for off.
        switch (state)
        {
            case State.On:
                {
                    vibrationButtonText.text = "Vibration On";
                    vibrationButtonDisable.transform.gameObject.SetActive(false);
                    vibrationIcon.color = new Color(vibrationIcon.color.r, vibrationIcon.color.g, vibrationIcon.color.b, 1f);
                    if (save)
                    {
                        PlayerPrefs.SetInt("Vibration", 1);
                    }
                    break;
                }
            case State.Off:
                {
                    vibrationButtonText.text = "Vibration Off";
                    vibrationButtonDisable.transform.gameObject.SetActive(true);
                    vibrationIcon.color = new Color(vibrationIcon.color.r, vibrationIcon.color.g, vibrationIcon.color.b, 0.37f);
                    if (save)
                    {
                        PlayerPrefs.SetInt("Vibration", 0);
                    }
                    break;
                }
        }
        vibrationState = state;
    }

    private void SetSoundState(State state, bool save)
    {
        switch (state)
        {
            case State.On:
                {
                    // soundButtonText may be left unassigned, but soundButtonSpriteDisable and
                    // soundIcon must be set or this method throws.
                    if (soundButtonText != null)
                    {
                        soundButtonText.text = "Sound On";
                    }
                    soundButtonSpriteDisable.transform.gameObject.SetActive(false);
                    soundIcon.color = new Color(soundIcon.color.r, soundIcon.color.g, soundIcon.color.b, 1f);
                    // Saving sets the user-settings volume to 100 here (0 in the Off branch) and
                    // sends VolumeRequest with true (false when off).
                    if (save)
                    {
                        Singleton<DirectoryHolder>.Instance.userData.settings.volume = 100;
                        Provider.Instance.ConnectionManager.VolumeRequest(true);
                    }
                    break;
                }
            case State.Off:
                {
                    if (soundButtonText != null)
                    {
                        soundButtonText.text = "Sound Off";
                    }
                    soundButtonSpriteDisable.transform.gameObject.SetActive(true);
                    soundIcon.color = new Color(soundIcon.color.r, soundIcon.color.g, soundIcon.color.b, 0.37f);
                    if (save)
                    {
                        Singleton<DirectoryHolder>.Instance.userData.settings.volume = 0;
                        Provider.Instance.ConnectionManager.VolumeRequest(false);
                    }
                    break;
                }
        }
        // The state is recorded even when save is false, so the cache matches what OnEnable
        // displayed.
        soundState = state;
    }
}
