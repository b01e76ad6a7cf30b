/*
 * Tracks user ids on short cooldown lists for buddy and PvP requests, and allows one invite per
 * day using PlayerPrefs. An id placed on a list is removed by a coroutine 60 seconds later. While
 * the id is still listed, its Block method returns true. The coroutines run on this component, so
 * disabling it halts pending removals.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AntiSpamManager : MonoBehaviour
{
	private List<string> buddyRequestUserList = new List<string> ();
	private List<string> pvpRequestUserList = new List<string> ();
	private List<string> myPvpRequestUserList = new List<string> ();

	/// <summary>
	/// If the buddy list is empty, the id is recorded with its 60-second removal and false is
	/// returned. Otherwise nothing is recorded, and the result is true only if this id is already
	/// listed.
	/// </summary>
	public bool BlockBaddyAntispam (string userId)
	{
		bool result = false;
		if (buddyRequestUserList.Count > 0) {
			if (buddyRequestUserList.Contains (userId)) {
				result = true;
			}
		} else {
			buddyRequestUserList.Add (userId);
			StartCoroutine (BuddyAntiSpam (userId));
		}
		return result;
	}
	
	IEnumerator BuddyAntiSpam (string userId)
	{
		yield return new WaitForSeconds (60);
		if (buddyRequestUserList.Contains (userId)) {
			buddyRequestUserList.Remove (userId);
		}
	}
	
	public bool BlockPvPAntispam (string userId)
	{
		bool result = false;
		if (pvpRequestUserList.Count > 0) {
			if (pvpRequestUserList.Contains (userId)) {
				result = true;
			}
		}
		return result;
	}
	
	public bool BlockMyPvPAntispam (string userId)
	{
		bool result = false;
		if (myPvpRequestUserList.Count > 0) {
			if (myPvpRequestUserList.Contains (userId)) {
				result = true;
			}
		}
		return result;
	}

	public void AddToMyPvpRequestList (string userId)
	{
		myPvpRequestUserList.Add (userId);
		StartCoroutine (MyPvPAntiSpam (userId));
	}
	
	IEnumerator PvPAntiSpam (string userId)
	{
		yield return new WaitForSeconds (60);
		if (pvpRequestUserList.Contains (userId)) {
			pvpRequestUserList.Remove (userId);
		}
	}
	
	IEnumerator MyPvPAntiSpam (string userId)
	{
		yield return new WaitForSeconds (60);
		if (myPvpRequestUserList.Contains (userId)) {
			myPvpRequestUserList.Remove (userId);
		}
	}


	/// <summary>
	/// Compares the current Unix seconds with the saved "timespam" stamp. For example, saved 1000
	/// and now 50000 gives 49000, which is under 86400, so the popup shows and false is returned.
	/// With no stamp, or once a day has passed, it saves the current time and returns true.
	/// </summary>
	public bool InviteIsAvailable ()
	{
		int timeSpam = (int)DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
		bool inviteIsAvailable = true;
		if (PlayerPrefs.HasKey ("timespam")) {
			timeSpam = (int)DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds;
			int save = PlayerPrefs.GetInt ("timespam");
			if (timeSpam - save < 86400) {
				inviteIsAvailable = false;
				Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[] { "SORRY, INVITE ALREADY HAS BEEN SENT PLEASE TRY AGAIN IN 24HRS" });
			} else {
				PlayerPrefs.SetInt ("timespam", timeSpam);
			}
		} else {
			PlayerPrefs.SetInt ("timespam", timeSpam);
		}
		return inviteIsAvailable;
	}
}
