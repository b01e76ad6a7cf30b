/*
 * Switches a popup between a help page and a settings page with two tk2d buttons. Every enable
 * hides both pages, and the popup manager's InitMessage call then chooses the page to show; msg is
 * ignored.
 */
namespace RalriRen
{
    using UnityEngine;

    public class Options : MonoBehaviour, IPopUpMsg
    {
        [SerializeField]
        private tk2dUIItem settingsButton;
        [SerializeField]
        private tk2dUIItem helpButton;
        [SerializeField]
        private Transform settingsPage;
        [SerializeField]
        private Transform helpPage;

        /// <summary>
        /// SetPage records every state here, so after the Null reset on enable either button shows
        /// its page.
        /// </summary>
        private WindowState curPage = WindowState.HelpSupport;

        /// <summary>
        /// Handlers are added here and removed in OnDisable, keeping one subscription per enable.
        /// </summary>
        private void OnEnable()
        {
            this.SetPage(WindowState.Null);
            settingsButton.OnClick += this.OnSettingsButtonClick;
            helpButton.OnClick += this.OnHelpButtonClick;
        }

        private void OnDisable()
        {
            settingsButton.OnClick -= this.OnSettingsButtonClick;
            helpButton.OnClick -= this.OnHelpButtonClick;
        }

        public void InitMessage(WindowState state, params string[] msg)
        {
            SetPage(state);
        }

        private void SetPage(WindowState state)
        {
            this.curPage = state;
            // Null only deactivates pages that are currently active; any other state changes no
            // page but is still stored in curPage.
            switch (state)
            {
                case WindowState.HelpSupport:
                    this.helpPage.gameObject.SetActive(true);
                    this.settingsPage.gameObject.SetActive(false);
                    break;
                case WindowState.Settings:
                    this.helpPage.gameObject.SetActive(false);
                    this.settingsPage.gameObject.SetActive(true);
                    break;
                case WindowState.Null:
                    if (this.helpPage.gameObject.activeInHierarchy)
                    {
                        this.helpPage.gameObject.SetActive(false);
                    }
                    if (this.settingsPage.gameObject.activeInHierarchy)
                    {
                        this.settingsPage.gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnHelpButtonClick()
        {
            // Clicking the button of the page already shown does nothing.
            if (this.curPage != WindowState.HelpSupport)
            {
                this.SetPage(WindowState.HelpSupport);
            }
        }

        private void OnSettingsButtonClick()
        {
            if (this.curPage != WindowState.Settings)
            {
                this.SetPage(WindowState.Settings);
            }
        }
    }
}
