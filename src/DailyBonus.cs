/*
 * Shows the collected daily bonus once for each received bonus record. Start runs only when the
 * user data holds a daily_bonus entry. It marks each bonus frame active or inactive from the
 * collected values, shows the total, and applies XP and level changes to the player. It then
 * highlights the day streak, animates the slider and clears daily_bonus. Day indices are 1-based
 * throughout, matching the days array and the slider positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonus : MonoBehaviour
{
    [System.SerializableAttribute]
    public class BonusHolder
    {
        public List<tk2dSprite> sprites;
        public List<tk2dTextMesh> text;
    }

    public DailyBonusFrame baseDailyChips;


    public DailyBonusFrame friendsDailyBonus;
    public BonusHolder friendsBonusHolder;

    public DailyBonusFrame daysInRowBonus;
    public BonusHolder daysInRowBonusHolder;

    public DailyBonusFrame vipBonus;

    public Slider daySlider;

    public Text dailyTotal;
    public Text friendsBonus;
    public Text xpBonus;

    /// <summary>
    /// Set only by CheckDailyBonus, and it gates the whole of Start.
    /// </summary>
    private bool dailyBonusExist;

    public Material grayscale;

    public DayInRowElement[] days;

    public Color32 bonusActivColor;
    public Color32 bonusInactivColor;

    // Use this for initialization
    void Start ()
	{
		CheckDailyBonus ();
		if (dailyBonusExist) {
			baseDailyChips.SetActive (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.basic);
			// A null, empty or "0" buddy value greys the frame out with the inactive colour and
			// the grayscale material instead of showing it.
			if (!string.IsNullOrEmpty (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.buddy) && DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.buddy != "0") {
				friendsDailyBonus.SetActive (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.buddy);
			} else {
				friendsDailyBonus.SetInActive (bonusInactivColor, grayscale);
			}
			if (!string.IsNullOrEmpty (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.days) && DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.days != "0") {
				daysInRowBonus.SetActive (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.days);
			} else {
				daysInRowBonus.SetInActive (bonusInactivColor, grayscale);
			}
			// Unlike the buddy and days frames, a missing or "0" VIP value leaves this frame
			// untouched rather than greying it.
			if (!string.IsNullOrEmpty (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.vip) && DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.vip != "0") {
				vipBonus.SetActive (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.vip);
			}
			// The collected amount is passed negated to ConvertMoney, just as CalculateBetsText
			// passes negative multiples.
			dailyTotal.text = Provider.Instance.Helper.ConvertMoney (-DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.amount, 0, false);
			if (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp != null) {
				if (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.bonus != "0") {
					xpBonus.text = DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.bonus;
				}
				// int.Parse throws on a non-numeric level string. The level is only ever raised
				// here, and the new level is passed to SaveLevelUp.
				if (int.Parse (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.level) > PlayerHolder.Instance.userInfo.level) {
					PlayerHolder.Instance.userInfo.level = int.Parse (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.level);
					PopupViewManager.Instance.SaveLevelUp (PlayerHolder.Instance.userInfo.level);
				}
				// A non-"0" xp value replaces the player's xp outright rather than adding to it.
				if (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.xp != "0") {
					PlayerHolder.Instance.userInfo.xp = int.Parse (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.xp.xp);
				}
			}
			// Both calls get the index as an argument, so clearing daily_bonus below does not
			// affect them.
			ShowDays (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.index);
			StartCoroutine (SliderAnimation (DirectoryHolder.Instance.userData.bonuses.daily_bonus.collected.index, 2f, 50f));
			StartCoroutine (PlaySound ());
			// Clearing the record makes CheckDailyBonus fail on any later Start, so the same bonus
			// is not shown twice.
			DirectoryHolder.Instance.userData.bonuses.daily_bonus = null;
		}
	}

    public void ShowDays(int dayIndex)
    {
        // For dayIndex 3, days[0] and days[1] get ShowAndHideDay and days[2] gets ShowDay.
        // dayIndex must be at least 1 and at most days.Length.
        for(int i = 0; i < dayIndex - 1; i++)
        {
            days[i].ShowAndHideDay();
        }
        days[dayIndex - 1].ShowDay();
    }

	private void CheckDailyBonus()
	{
		// All three links must be non-null; otherwise the flag keeps its default of false.
		if (DirectoryHolder.Instance.userData != null && DirectoryHolder.Instance.userData.bonuses != null && DirectoryHolder.Instance.userData.bonuses.daily_bonus != null) {
			dailyBonusExist = true;
		}
	}

    /// <summary>
    /// The slider moves from the previous day's mark to the current one; an index outside 1..5
    /// leaves both at 0.
    /// </summary>
    IEnumerator SliderAnimation(int dayIndex, float time, float smooth)
    {
        float finishPosition = 0;
        float startPosition = 0;

        switch (dayIndex)
        {
            case 1:
                finishPosition = 0.1f;
                startPosition = 0;
                break;
            case 2:
                finishPosition = 0.3f;
                startPosition = 0.1f;
                break;
            case 3:
                finishPosition = 0.5f;
                startPosition = 0.3f;
                break;
            case 4:
                finishPosition = 0.7f;
                startPosition = 0.5f;
                break;
            case 5:
                finishPosition = 1;
                startPosition = 0.7f;
                break;
        }

        // With time 2 and smooth 50, the loop runs about 50 steps of 0.04 seconds. Mathf.Lerp
        // clamps its third argument to 0..1, so the slider reaches finishPosition once timer
        // passes 1 and holds there for the rest of the run.
        float timer = 0;
        while (timer < time)
        {
            if (daySlider != null)
            {
                daySlider.value = Mathf.Lerp(startPosition, finishPosition, timer);
            }
            timer += time / smooth;

            yield return new WaitForSeconds(time / smooth);
        }
    }

    IEnumerator PlaySound()
    {
        // Waits for the end of the current frame before asking AudioManager to play the clip.
        yield return new WaitForEndOfFrame();
        Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Blank3, 0f);
    }

	/// <summary>
	/// Gives one colour to every non-null sprite and text mesh in the holder. Both lists must
	/// themselves be non-null, because Count is read directly.
	/// </summary>
	private void SetBonusHolderState(BonusHolder holder, Color32 _color)
	{
		if (holder.sprites.Count > 0) {
			foreach (tk2dSprite _sprites in holder.sprites) {
				if (_sprites != null) {
					_sprites.color = _color;
				}
			}
		}
		if (holder.text.Count > 0) {
			foreach (tk2dTextMesh _texts in holder.text) {
				if (_texts != null) {
					_texts.color = _color;
				}
			}
		}
	}
}
