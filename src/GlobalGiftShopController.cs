using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gift shop's category buttons: one for each category the shop loaded, showing the first
/// category at once; a click shows that category's gifts.
/// </summary>
public class GlobalGiftShopController : Singleton<GlobalGiftShopController>
{
    public List<CustomButton> buttons = new List<CustomButton>();

    public void InitButtons(List<string> categories)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.SetActive(i < categories.Count);
            if (i < categories.Count)
            {
                string category = categories[i];
                Text[] labels = buttons[i].GetComponentsInChildren<Text>(true);
                if (labels.Length > 0)
                {
                    labels[0].text = category;
                }
                buttons[i].OnClick = delegate { Singleton<GiftShop>.Instance.SetGifts(category); };
            }
        }
        if (categories.Count > 0)
        {
            Singleton<GiftShop>.Instance.SetGifts(categories[0]);
        }
    }
}
