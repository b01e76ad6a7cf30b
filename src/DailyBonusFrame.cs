/*
 * Shows one day's bonus amount, or "0" when inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusFrame: MonoBehaviour
{
	public Text count;

	void Awake()
	{
		count.text = "0";
	}

	public void SetActive(string bonus)
	{
		// The parsed bonus is negated before formatting, so "50" is passed as -50.
		count.text = Provider.Instance.Helper.ConvertMoney (-decimal.Parse(bonus), 0);
	}

	public void SetInActive(Color32 inActivColor, Material grayscale)
	{
		// Both arguments are ignored; only the text is reset.
		count.text = "0";
	}
}
