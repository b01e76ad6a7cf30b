/*
 * While enabled, listens for clicks on a tk2d button and answers each one by calling the
 * application manager's SendLeaderBoard with false.
 */
namespace RalriRen
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LeaderboardCloseButton : MonoBehaviour
    {
        [SerializeField]
        private tk2dUIItem button;
        
        private void OnEnable()
        {
            this.button.OnClick += this.Click;            
        }

        private void OnDisable()
        {
            this.button.OnClick -= this.Click;
        }

        private void Click()
        {
            Provider.Instance.ApplicationManager.SendLeaderBoard(false);
        }
    }
}
