/*
 * Fills a profile popup from the player's stored profile and the level table in the configuration,
 * and routes three buttons to ProfileController pages. Fields and button handlers are set once in
 * Start, so the values shown do not refresh when the object is re-enabled, and handlers are never
 * added twice.
 */
namespace RalriRen
{
    using System;
    using UnityEngine;

    public class Profile : MonoBehaviour, IPopUpMsg
    {
        [SerializeField]
        private tk2dTextMesh playerName;
        [SerializeField]
        private tk2dTextMesh playerSince;
        [SerializeField]
        private tk2dTextMesh maxGain;
        [SerializeField]
        private tk2dTextMesh maxChips;
        [SerializeField]
        private tk2dTextMesh level;
        [SerializeField]
        private tk2dTextMesh buddies;
        [SerializeField]
        private tk2dTextMesh country;
        [SerializeField]
        private tk2dTextMesh chips;
        [SerializeField]
        private tk2dTextMesh exp;

        [SerializeField]
        private tk2dUIItem achievementButton;
        [SerializeField]
        private tk2dUIItem giftsButton;
        [SerializeField]
        private tk2dUIItem combinationsButton;

        [SerializeField]
        private Transform photo;

        private void Start()
        {
            InitFields();
            InitButtons();
        }

        private void InitFields()
        {
            this.playerName.text = Singleton<PlayerHolder>.Instance.userProfile.info.name;
            // The join date comes from a timestamp and is shown in the current culture's short
            // date format.
            this.playerSince.text = Provider.Instance.ApplicationManager.FromTimestamp(Singleton<PlayerHolder>.Instance.userProfile.info.createTime).ToShortDateString();
            this.maxGain.text =  Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.stats.common.max_gain, 0);
            this.maxChips.text = Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.info.max_amount, 0);
            // Levels count from 1 while the table counts from 0: level 3 shows the name at
            // levels[2], so level must be between 1 and the table's Count.
            this.level.text = Singleton<PlayerHolder>.Instance.userProfile.info.level.ToString() + "  " + Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level - 1].name;
            this.buddies.text = Singleton<PlayerHolder>.Instance.userProfile.info.buddies;
            this.country.text = Singleton<PlayerHolder>.Instance.userProfile.info.country;

            int xp = Singleton<PlayerHolder>.Instance.userProfile.info.experience;
            
            // The next threshold sits at levels[level], and this guard keeps that index inside the
            // list. At level 3 with 10 levels the text is the current xp over levels[3].xp; at the
            // top level only the current xp is shown.
            if (Singleton<PlayerHolder>.Instance.userProfile.info.level < Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count)
            {
                int nextXp = Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level].xp;
                this.exp.text = Provider.Instance.Helper.ConvertMoney(-xp, 0) + @"/" + Provider.Instance.Helper.ConvertMoney(-nextXp, 0);
            }
            else
            {
                this.exp.text = Provider.Instance.Helper.ConvertMoney(-xp, 0);
            }

            // The photo loads in a coroutine on this component, after the text fields are already
            // set.
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userProfile.info.photo, photo.gameObject));
        }

        private void InitButtons()
        {
            this.achievementButton.OnClick += this.OnAchievementButtonClick;
            this.giftsButton.OnClick += this.OnGiftsButtonClick;
            this.combinationsButton.OnClick += this.OnCombinationsButtonClick;
        }

        private void OnAchievementButtonClick()
        {
            SingletonCustom<ProfileController>.Instance.InitPage(ProfilePage.Achievement);
        }

        private void OnGiftsButtonClick()
        {
            SingletonCustom<ProfileController>.Instance.InitPage(ProfilePage.Gifts);
        }

        private void OnCombinationsButtonClick()
        {
            SingletonCustom<ProfileController>.Instance.InitPage(ProfilePage.Combinations);
        }

        /// <summary>
        /// Required by IPopUpMsg; the profile ignores both the state and the message.
        /// </summary>
        public void InitMessage(WindowState state, params string[] msg)
        {
        }
    }
}
