/*
 * Keeps a SwitchButton and the AudioManager state in step: on enable the button is set to match
 * PlayAll or MuteAll, then its off and on events set MuteAll or PlayAll.
 */
using UnityEngine;

namespace RalriRen
{
    public class SoundSwitch : MonoBehaviour
    {
        [SerializeField]
        private SwitchButton button;

        private void InitButton()
        {
            if (Singleton<AudioManager>.Instance.State == AudioState.PlayAll)
            {
                button.SetOnState(true);
            }
            else if (Singleton<AudioManager>.Instance.State == AudioState.MuteAll)
            {
                button.SetOnState(false);
            }
        }

        private void OnEnable()
        {
            // Syncing comes before subscribing; any other audio state leaves the button as it is.
            InitButton();
            button.OnSetOffState += SetOff;
            button.OnSetOnState += SetOn;
        }

        private void OnDisable()
        {
            button.OnSetOffState -= SetOff;
            button.OnSetOnState -= SetOn;
        }

        private void SetOff()
        {
            Singleton<AudioManager>.Instance.State = AudioState.MuteAll;
        }
        private void SetOn()
        {
            Singleton<AudioManager>.Instance.State = AudioState.PlayAll;
        }

        
    }
}
