/*
 * Fills the chip-purchase popup from the in-app store list and records who the purchase is for.
 * InitMessage takes the recipient's id, first name and optional photo, and marks the purchase as a
 * gift. InitChipsPage runs on Start: if no store list has arrived yet, it requests one. Otherwise
 * it sorts the products by amount and binds them to the frames. Instance is set in Awake, so the
 * last ShopChips to wake is the one other code reaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChipsShop : MonoBehaviour, IPopUpMsg
{
	public static ChipsShop Instance;
	//------------
	[SerializeField]
	private List<BuyChipsFrame> chipsFrames;
	[SerializeField]
	private BuyChipsFrame spetialChips;

	//--------------------
	private GameObject _currentPage;
	public bool chipsIsInit;

	
	[SerializeField]
	private Text playerName;
	
	[SerializeField]
	private GameObject photo;
	
	[HideInInspector]
	public string playerId { get; private set; }
	//------------------
	void Awake()
	{
		Instance = this;
	}
	
	//------------
	public void InitMessage(WindowState state, params string[] msg)
	{
		playerId = msg[0];
		Provider.Instance.InAppManager.playerId = playerId;
		// Keeps only the text before the first space, so "Ann Lee" is shown as "Ann".
		if (msg[1].Contains(" ")) 
		{
			msg[1] = msg[1].Substring(0, msg[1].IndexOf(" "));
		}
		playerName.text = msg[1];
		if(msg.Length == 3)
		{
			StartCoroutine(DataLoadManager.Instance.LoadPhoto (msg [2], photo, null));
		}
		
		InAppManager.purchase = Purchase.Gift;
	}

	// Use this for initialization
	void Start () 
	{
		InitChipsPage ();
	}

	public void InitChipsPage()
	{
		CustomConsole.ShowMessage ("Chips Shop Provider.Instance.InAppManager.inApSettings.store: " + Provider.Instance.InAppManager.inApSettings.store);
		if (Provider.Instance.InAppManager.inApSettings.store == null) 
		{
			Provider.Instance.ConnectionManager.GetPayments ("android");
			chipsIsInit = false;
		}
		else 
		{
			List<InappSettings.Store> items = Provider.Instance.InAppManager.inApSettings.store;
			if(items != null & items.Count>0)
			{
				// Sorts ascending by amount parsed as a decimal, so frames fill from cheapest to
				// dearest; an amount that does not parse throws here.
				List<InappSettings.Store> newList = items.OrderBy(o => decimal.Parse(o.amount)).ToList();
				int i = 0;
				int j=0;
				int k = 0;
				while ( j< newList.Count)
				{
					// Takes the text after the first comma of icon, so "chips,most" gives "most".
					// With no comma, IndexOf returns -1 and the whole string is used.
					String iconName = newList[j].icon.Substring(newList[j].icon.IndexOf(",")+1,newList[j].icon.Length-(newList[j].icon.IndexOf(",")+1));
					if(iconName == "most")
					{
						// Every "most" item writes into the one special frame, so when there are
						// several the last in sorted order is shown.
						spetialChips.gameObject.SetActive(true);
						spetialChips.buttonBuy.InitKey (newList[j].code,newList[j].id);
						spetialChips.chipsName.text = newList[j].name;
						spetialChips.cost.text = Provider.Instance.InAppManager.GetStoreController().products.WithID(newList[j].code).metadata.localizedPriceString;
					}
					else
					{
						// k only advances when a frame was filled; items beyond the frame count
						// are skipped.
						if(k < chipsFrames.Count)
						{
							GameObject frame = chipsFrames[k].gameObject;
							frame.SetActive(true);
							BuyChipsFrame script = frame.GetComponent<BuyChipsFrame>();
							if(script!= null)
							{
								script.buttonBuy.InitKey (newList[j].code, newList[j].id);
								script.chipsName.text = newList[j].name;
								script.cost.text = Provider.Instance.InAppManager.GetStoreController().products.WithID(newList[j].code).metadata.localizedPriceString;
								k++;
							}
						}
					}
					j++;
				}
			}
		}
		chipsIsInit = true;
	}
}
