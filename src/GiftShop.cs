/*
 * Drives the gift shop popup. Start shows a loader and requests the gift list, with GetGifts as
 * the callback. GetGifts parses the JSON into holder, builds the category list and hides the
 * loader. SetGifts and the page buttons then fill up to 10 frames at a time from the chosen
 * category. Picture URLs join the "gifts" URL from configuration, imageSize and each gift's pic.
 */
using UnityEngine;
using JsonFx.Json;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class GiftShop : Singleton<GiftShop>, IPopUpMsg
{
	public GiftsHolder holder;
	private string urlPath;
	private List<GameObject> gifts = new List<GameObject>();
	/// <summary>
	/// Gifts of the selected category; SetGifts must run before the page buttons, which read it.
	/// </summary>
	private List<GiftsHolder.Gift> currenCategoryGifts;
	public List<GameObject> giftFrames;
	/// <summary>
	/// Zero-based page; page p shows items p*10 through p*10+9.
	/// </summary>
	private int page;
	//--------------
	public List<string> categories = new List<string>();

	public string playerId { get; private set; }

	private string imageSize = "160x160x3/";
	//-------------------
	public void InitMessage(WindowState state, params string[] msg)
	{
		// Stores the recipient id; GiftShopFrame.Click reads it from here.
		playerId = msg[0];
	}

	//---------------
	void Start()
	{
		Singleton<PopupViewManager>.Instance.OpenRequestLoader (true);
		Provider.Instance.ConnectionManager.GetAvailableGifts(GetGifts);
		InitMainPath ();
	}
	//-------------------------
	private void InitMainPath()
	{
		// If several URLs have type "gifts", the last one wins; if none does, urlPath stays null.
		foreach(ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
		{
			if(url.type == "gifts")
			{
				urlPath = url.path;
			}
		}
	}
	
	private void GetGifts(string responce)
	{
		holder = JsonReader.Deserialize<GiftsHolder>(responce);
		var tmp = transform.position;
		// Only y is reset to 0; x and z keep their values.
		tmp.y = 0;
		transform.position = tmp;
		InitCategories ();
		Singleton<PopupViewManager>.Instance.OpenRequestLoader (false);
	}

	private void InitCategories()
	{
		// Collects distinct categories in first-seen order, so gifts A, B, A give the buttons A,
		// B.
		if (holder != null && holder.gifts.Length > 0) 
		{
			foreach(GiftsHolder.Gift gift in holder.gifts)
			{
				if(categories.Contains(gift.category)==false)
				{
					categories.Add (gift.category);
				}
			}
			Singleton<GlobalGiftShopController>.Instance.InitButtons (categories);
		}
	}
	
	public void SetGifts(string category)
	{
		// Starts every category at its first page.
		page = 0;
		GameObject frame = null;
		GiftShopFrame script = null;
		if(currenCategoryGifts == null)
		{
			currenCategoryGifts = new List<GiftsHolder.Gift>();
		}
		else
		{
			currenCategoryGifts.Clear();	
		}
		foreach(GiftsHolder.Gift gift in holder.gifts)
		{
			if(gift.category == category)
			{
				currenCategoryGifts.Add(gift);
			}
		}

		int count = currenCategoryGifts.Count; 
		if (count > 10)
		{
			count = 10;
		}

		for(int i = 0; i < giftFrames.Count; i++)
		{
			giftFrames[i].SetActive (false);
		}
		// Also stops at the frame count, so fewer than 10 frames limits the items shown.
		for(int i =0; i< count && i < giftFrames.Count; i++)
		{
			frame = giftFrames[i];
			frame.SetActive(true);
			gifts.Add(frame);
			script = frame.GetComponent<GiftShopFrame>();
			script.id = currenCategoryGifts[i].id;
			script.my_name.text = currenCategoryGifts[i].name;
			// Resets to the default sprite before the load starts, so the previous gift's picture
			// is not left showing.
			script.SetDefault();
			// Price text: price_usd if positive, else price formatted as money, else "FREE". For
			// example, price_usd 0 and price 500 show the converted 500.
			if(currenCategoryGifts[i].price_usd > 0)
			{
				script.price.text = currenCategoryGifts[i].price_usd.ToString();
			}
			else if(currenCategoryGifts[i].price > 0)
			{
				script.price.text = Provider.Instance.Helper.ConvertMoney(currenCategoryGifts[i].price,0);                   
			}
			else
			{
				script.price.text = "FREE";
			}
			StartCoroutine(DataLoadManager.Instance.LoadPhoto(GetPath(currenCategoryGifts[i].pic),script.photo,script.SetVisible));
		}
		var tmp = transform.localPosition;
		tmp.y = 0;
		transform.localPosition = tmp;
	}
	
	private string GetPath(string pic)
	{
		// Concatenates without adding separators, so urlPath is expected to end where imageSize
		// can follow.
		return urlPath +imageSize + pic;
	}
	
	public void LeftButtonClick()
	{
		if(page > 0)
		{
			page--;
			ChangePage(page);
		}
	}
	public void RightButtonClick()
	{
		// Advances only while the next page has items. With 23 gifts: page 0 goes to 1 (10 < 23),
		// 1 goes to 2 (20 < 23), and 2 stays (30 < 23 is false).
		if((page +1)*10< currenCategoryGifts.Count)
		{
			page++;
			ChangePage(page);
		}
	}
	
	private void ChangePage(int newPage)
	{
		GameObject frame = null;
		GiftShopFrame script = null;
		// On page 2 of 23 gifts, this is 3, so three frames are filled.
		int itemsLeft = currenCategoryGifts.Count - (newPage * 10);

		int rest = itemsLeft - 10;
		// Equals itemsLeft, capped at 10 below; it assumes giftFrames has at least 10 entries.
		int count = 10 + rest;

		if(count > 10)
		{
			count = 10;
		}

		for(int i = 0; i < giftFrames.Count; i++)
		{
			giftFrames[i].SetActive (false);
		}
		for(int i =0; i< count; i++)
		{
			frame = giftFrames[i];
			frame.SetActive(true);
			gifts.Add(frame);
			script = frame.GetComponent<GiftShopFrame>();
			script.id = currenCategoryGifts[newPage*10 + i].id;
			script.my_name.text = currenCategoryGifts[newPage*10 + i].name;
			script.SetDefault();
			if(currenCategoryGifts[newPage*10 + i].price_usd > 0)
			{
				script.price.text= currenCategoryGifts[newPage*10 + i].price_usd.ToString();
			}
			else if(currenCategoryGifts[newPage*10 + i].price > 0)
			{
				script.price.text = Provider.Instance.Helper.ConvertMoney(currenCategoryGifts[newPage*10 + i].price,0);                   
			}
			else
			{
				script.price.text = "FREE";
			}
			StartCoroutine(DataLoadManager.Instance.LoadPhoto(GetPath(currenCategoryGifts[newPage*10 + i].pic),script.photo,script.SetVisible));
		}
	}
}
