/*
 * Lists the player's received gifts in pages of ten over a fixed set of slot objects, each
 * carrying a GiftFrame. Start reads the "gifts" image base URL from the configuration and fills
 * page one. OnEnable resets to page one, and refills only once that URL is known. Each slot gets
 * the sender's name, the gift date, and the gift's name and picture, found by matching gift_id in
 * the configuration's gift catalogue. Slots are filled in one pass, and arrow clicks are not
 * blocked while photos download.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GiftPage : MonoBehaviour
{
    [SerializeField] private List<GameObject> gifts;
    private string urlPath = string.Empty;
    private int page = 1;
    const string imageSize = "160x160x3/";

    private void Start()
    {
        InitMainPath();
        InitGifts(0);
    }

    private void OnDestroy()
    {
    }

    private void OnEnable()
    {
        page = 1;
        // On the first enable urlPath is still empty, so only Start fills the list. An empty
        // configured path also skips the refill here.
        if (!string.IsNullOrEmpty(urlPath))
        {
            InitGifts(0);
        }
    }

    private void InitMainPath()
    {
        foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            if (url.type == "gifts")
            {
                urlPath = url.path;
            }
        }
    }

    private void InitGifts(int index)
    {
        GiftFrame frame;
        // Same paging as the achievements. With 13 gifts, page 2 caps lastCount at 13, so gifts 10
        // to 12 go into slots 0 to 2.
        int lastCount = 10 * page;
        if (lastCount > Singleton<PlayerHolder>.Instance.userProfile.gifts.Count)
        {
            lastCount = Singleton<PlayerHolder>.Instance.userProfile.gifts.Count;
        }

        for (int i = 0; i < gifts.Count; i++)
        {
            gifts[i].SetActive(false);
        }

        // The loop stops on index, so gifts must contain at least ten slot objects.
        for (int j = 0; index < lastCount; j++)
        {
            gifts[j].SetActive(true);

            frame = gifts[j].GetComponent<GiftFrame>();
            SetText(frame, Singleton<PlayerHolder>.Instance.userProfile.gifts[index]);
            frame.SetDefaulImage();
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(GetPath(Singleton<PlayerHolder>.Instance.userProfile.gifts[index]), frame.photo.gameObject, frame.SetVisible));
            index++;
        }
    }

    private void SetText(GiftFrame frame, UserProfile.Gifts gift)
    {
        frame.from.text = Provider.Instance.Helper.ConvertPlayerName(gift.sender.name, 12);

        string date = ConvertFromUnixTimestamp(gift.time);

        // The text is "dd:MM:yy", 8 characters with colons at 2 and 5. year is "20" plus
        // characters 6 and 7, month is the length-2 run from 3, and day is the run before the
        // first colon. The label reads "on 20yy-MM-dd".
        string year = "20" + date.Substring(date.LastIndexOf(":") + 1, date.Length - (date.LastIndexOf(":") + 1));
        string month = date.Substring(date.IndexOf(":") + 1, date.Length-(date.LastIndexOf(":")+1));
        string day = date.Substring(0, date.IndexOf(":"));        

        frame.date.text = "on " + year + "-" + month + "-" + day;

        frame.my_name.text = GetGiftFrameName(gift);
    }

    private string GetPath(UserProfile.Gifts playerGift)
    {
        // With no catalogue match, pic stays empty and the path ends at the size folder.
        string pic = string.Empty;
        foreach (ConfigurationData.Gifts.Gift gift in Singleton<ConfigurationData>.Instance.pokerConfiguration.gifts.gifts)
        {
            if (playerGift.gift_id == gift.id)
            {
                pic = gift.pic;
                break;
            }
        }
        return urlPath + imageSize + pic;
    }

    private string GetGiftFrameName(UserProfile.Gifts playerGift)
    {
        foreach (ConfigurationData.Gifts.Gift gift in Singleton<ConfigurationData>.Instance.pokerConfiguration.gifts.gifts)
        {
            if (gift.id == playerGift.gift_id)
            {
                return gift.name;
            }
        }
        // A gift_id missing from the catalogue leaves the name label empty.
        return string.Empty;
    }

    private static string ConvertFromUnixTimestamp(double timestamp)
    {
        // The timestamp is taken as seconds since the Unix epoch. The result is formatted
        // day:month:two-digit-year, which SetText relies on.
        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        epoch = epoch.AddSeconds(timestamp);
        return string.Format("{0:dd:MM:yy}", epoch);
    }


    public void LeftClick()
    {
        if (page>1)
        {
            page--;
            InitGifts((page - 1) * 10);
        }
    }

    public void RightClick()
    {
        // 25 gifts allows pages 1 to 3: 25/10 = 2, and the remainder of 5 adds a third page.
        if (page < Singleton<PlayerHolder>.Instance.userProfile.gifts.Count / 10)
        {
            page++;
            InitGifts((page - 1) * 10);
        }
        else if(page == Singleton<PlayerHolder>.Instance.userProfile.gifts.Count / 10)
        {
            int pageCounter = Singleton<PlayerHolder>.Instance.userProfile.gifts.Count / 10;
            if (pageCounter * 10 < Singleton<PlayerHolder>.Instance.userProfile.gifts.Count)
            {
                page++;
                InitGifts((page - 1) * 10);
            }
        }
    }
}
