/*
 * Fills the combination statistics each time the page is shown. Each CombinationPageData pairs a
 * count label with an optional bonus label. The combo code comes from a CombinationInit component
 * on the count label's object. That code is looked up in the player's combo stats for the "Won"
 * count and in the poker configuration's XP list for the bonus. Entries with no count label or no
 * CombinationInit keep their current text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CombinationPageData
{
    public Text countView;
    public Text bonus;
}

/// <summary>
/// Holds the combo code the page looks up. It sits on the same object as the count label.
/// </summary>
public class CombinationInit : MonoBehaviour
{
    public string init;
}

public class CombinationPage : MonoBehaviour
{
    public List<CombinationPageData> combinationList;

    private void OnEnable()
    {
        if (combinationList.Count > 0)
        {
            foreach (CombinationPageData data in combinationList)
            {
                if (data != null && data.countView != null)
                {
                    CombinationInit init = data.countView.transform.gameObject.GetComponent<CombinationInit>();
                    if (init != null)
                    {
                        data.countView.text = "Won: " + GetData(init.init);
                        if (data.bonus != null)
                        {
                            data.bonus.text = "(+" + GetXpData(init.init) + "XP.)";
                        }
                    }
                }
            }
        } else
        {
            Debug.LogError("Combination List is Empty!");
        }
    }

    private string GetData(string code)
    {
        // The first combo with a matching code gives the count. Empty stats or no match show "0".
        string val = "0";
        if (Singleton<PlayerHolder>.Instance.userProfile.stats.combo.Count > 0)
        {
            foreach (UserProfile.Combo combo in Singleton<PlayerHolder>.Instance.userProfile.stats.combo)
            {
                if (combo.code == code)
                {
                    val = combo.count.ToString();
                    break;
                }
            }
        }

        return val;
    }

    private string GetXpData(string code)
    {
        // The XP value is a string used as it is. For example, "50" shows "(+50XP.)". A missing XP
        // section, an empty list or an unknown code all give "0".
        string val = "0";
        var xpData = Singleton<ConfigurationData>.Instance.pokerConfiguration.xp;
        if (xpData != null)
        {
            if (xpData.dataList.Count > 0)
            {
                foreach(ConfigurationData.XP.XpData data in xpData.dataList)
                {
                    if (data != null)
                    {
                        if (data.code == code)
                        {
                            val = data.xp;
                            break;
                        }
                    }
                }
            }
        }
        return val;
    }
}
