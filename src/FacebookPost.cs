/*
 * Shares game content on Facebook through three flows: link feed posts, screenshot photo uploads
 * and app invites. Each public entry point first checks FB.IsInitialized; if the SDK is not ready
 * it calls FB.Init with itself (or Repost) as the completion callback, so the same flow restarts
 * once init finishes. The screenshot flow needs a specific order. SetScreenshotTexture fills
 * screenshotTexture first. PostScreenshot then asks Graph for /me/permissions, and
 * PermissionCallback uploads the PNG only when publish_actions is granted. Share and permission
 * outcomes end in ShowLobbyConfratulation with a success flag.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;

public class FacebookPost : MonoBehaviour
{
	[HideInInspector]
	public FbPostObject fbMessage;

	public Dictionary<string, string> feedDataList;

	[HideInInspector]
	public Texture2D screenshotTexture;

	[HideInInspector]
	public string inputMessage;

	/// <summary>
	/// Both dictionaries are recreated on every call, so entries from an earlier load do not carry
	/// over. Each attribute of each child of the root becomes a key, and the value is its element's
	/// text. Attribute values containing "number" anywhere go to convertDataList; all others go to
	/// feedDataList. For example, an element with attribute "win_number" and text "5" adds
	/// ("win_number", "5") to convertDataList. Dictionary.Add throws if two attributes share a
	/// value.
	/// </summary>
	public void InitFeedDataList()
	{
		feedDataList = new Dictionary<string, string>();
		Provider.Instance.ApplicationManager.convertDataList = new Dictionary<string, string>();
		XDocument feed = Singleton<DataLoadManager>.Instance.GetXmlPokerFeed();
		if(feed != null)
		{
			foreach(var node in feed.Root.Elements())
			{
				foreach(var attribute in node.Attributes())
				{
					if(attribute.Value.Contains("number"))
					{
						Provider.Instance.ApplicationManager.convertDataList.Add(attribute.Value, attribute.Parent.Value);
					}
					else
						feedDataList.Add(attribute.Value, attribute.Parent.Value);
				}
			}
		}
	}

	/// <summary>
	/// fbMessage is stored before the init check so Repost can resend it after FB.Init completes.
	/// FeedLink and FeedPicture must be absolute URIs, because new Uri throws on empty or relative
	/// strings such as the class defaults.
	/// </summary>
	public void PostFbMessage(FbPostObject data)
	{
		fbMessage = data;
		if(FB.IsInitialized)
		{
			FB.FeedShare(data.FeedToId, new Uri(data.FeedLink), data.FeedLinkName, 
				data.FeedLinkCaption, data.FeedLinkDescription, new Uri(data.FeedPicture), 
				data.FeedMediaSource, Callback);	
		}
		else
		{
			FB.Init(Repost, OnHideUnity, null);
		}
	}

	/// <summary>
	/// Init callback for PostFbMessage; it does nothing if no message was stored.
	/// </summary>
	private void Repost()
	{
		if(fbMessage != null)
		{
			PostFbMessage(fbMessage);
		}
	}

	/// <summary>
	/// Nothing is posted unless a texture was captured first. When the SDK is not initialized, this
	/// method is passed to FB.Init and runs again from the top.
	/// </summary>
	public void PostScreenshot()
	{
		if(FB.IsInitialized)
		{
			Debug.LogError("screenshotTexture: " + screenshotTexture);
			if(screenshotTexture != null)
			{
				Debug.LogError("POST SCREEN");
                // Only the permission check happens here; the upload itself happens in
                // PermissionCallback.
                FB.API("/me/permissions", HttpMethod.GET, PermissionCallback);
			}
		}
		else
		{
			FB.Init(PostScreenshot, OnHideUnity, null);
		}
	}

    /// <summary>
    /// Walks the "data" list of permission entries, each holding "permission" and "status" keys.
    /// The casts assume that response shape and throw if it differs. The upload happens only for a
    /// granted publish_actions entry.
    /// </summary>
    void PermissionCallback (IGraphResult result) 
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            IDictionary<string, object> data = result.ResultDictionary;
            string publish_actions_status = "none";
            foreach (IDictionary entry in (List<object>)data["data"])
            {
                string permission = (string)entry["permission"];
                if (permission == "publish_actions")
                {
                    string status = (string)entry["status"];
                    if (status == "granted")
                    {
                        publish_actions_status = "granted";
                        byte[] screenshot = screenshotTexture.EncodeToPNG();
                        WWWForm form = new WWWForm();
                        form.AddBinaryData("image", screenshot, "Screenshot.png");
                        if(!string.IsNullOrEmpty(inputMessage))
                        {
                            form.AddField("message", inputMessage);
                        }
                        FB.API("me/photos", HttpMethod.POST, Callback, form);
                        // Message and texture are cleared after the upload request, so the next
                        // post needs a fresh capture.
                        inputMessage = string.Empty;
                        screenshotTexture = null;
                    }
                }
            }
            Debug.LogError("publish_actions_status: " + publish_actions_status);
            // Success here depends only on the granted permission and the uncancelled lookup. The
            // upload result goes to Callback(IGraphResult), which only logs it.
            if(!result.Cancelled && publish_actions_status == "granted")
            {
                Provider.Instance.EventManager.ShowLobbyConfratulation(true);
            }
            else
            {
                Provider.Instance.EventManager.ShowLobbyConfratulation(false);
            }
        } else 
        {
            Debug.Log("Error PermissionCallback Response:\n" + result.Error);
        }
    }

    /// <summary>
    /// Restarts the screenshot flow after a login unless the user cancelled it.
    /// </summary>
    void ReloginWithPublishPermissions (ILoginResult result)
    {
        if(!result.Cancelled)
        {
            PostScreenshot();
        }
    }

	public void InviteToApp()
	{
		// Facebook is initialized first; after init this method runs again from the top, so the
		// once-a-day mark is checked and set only once Facebook can send the invite.
		if(!FB.IsInitialized)
		{
		FB.Init(InviteToApp, OnHideUnity, null);
		return;
		}
		if(Provider.Instance.AntiSpamManager.InviteIsAvailable())
		{
		string url = string.Empty;
		// Takes the link of the first app entry whose network is "facebook"; url stays empty if
		// there is none.
		if(Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
		{
		foreach(var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
		{
		if(item.network == "facebook")
		{
		url = item.link;
		break;
		}
		}
		}
		string feedUrl = string.Empty;
		if(Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0)
		{
		foreach(var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
		{
		if(item.type == "feeds")
		{
		feedUrl = item.path;
		break;
		}
		}
		}
		// Joins the feeds base path with the "welcome" image name, e.g. "feeds/" + "welcome.png"
		// gives "feeds/welcome.png". imgPath only gates the invite and is not passed to AppInvite.
		string imgPath = string.Empty;
		string imgName = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds["welcome"];
		if(!string.IsNullOrEmpty(imgName))
		{
		imgPath = feedUrl + imgName;
		}

		if(!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(imgPath))
		{
		if(FB.IsInitialized)
		{
		string invitePath = string.Empty;
		if(Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
		{
		foreach(var item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
		{
		if(item.network == "facebook")
		{
		invitePath = item.invite;
		break;
		}
		}
		}
		if(!string.IsNullOrEmpty(invitePath))
		{
		// The app link and the invite image become URIs; the result goes to
		// Callback(IAppInviteResult).
		FB.Mobile.AppInvite(new Uri(url), new Uri(invitePath), Callback);
		}
		}
		}
		}
	}

	void Callback (IShareResult result) 
    {
        Debug.LogError("IShareResult result: " + result.Error);

        // Success requires both no cancel and an empty error string.
        if(!result.Cancelled && string.IsNullOrEmpty(result.Error))
		{
            Provider.Instance.EventManager.ShowLobbyConfratulation(true);
		}
        else
        {
            Provider.Instance.EventManager.ShowLobbyConfratulation(false);
        }
	}

	void Callback (IGraphResult result) {
		Debug.LogError("IGraphResult result: " + result.Error);
	}

	void Callback (IAppInviteResult result) {
		Debug.LogError("IAppInviteResult result: " + result.ResultDictionary.Count);
		// On cancel, the stored "timespam" preference is deleted.
		if(result.Cancelled)
		{
			PlayerPrefs.DeleteKey("timespam");
		}
	}

	/// <summary>
	/// Passed to every FB.Init call as the hide-unity handler; it only logs.
	/// </summary>
	void OnHideUnity(bool isGameShown) {
		Debug.LogError("OnHideUnity: " + isGameShown);
	}

	public void SetScreenshotTexture()
	{
		StartCoroutine(WaitAndSetTexture());
	}

	/// <summary>
	/// The capture popup is opened first and one end-of-frame wait follows, so the popup is
	/// rendered before ReadPixels copies the full screen. That copy goes into an RGB24 texture
	/// without mipmaps, and Apply uploads it.
	/// </summary>
	IEnumerator WaitAndSetTexture()
	{
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CaptureScreen);
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		screenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshotTexture.Apply();
		yield return new WaitForEndOfFrame();
	}
}

/// <summary>
/// Holds the feed-share arguments. Only the recipient id is set by the constructor; the rest start
/// empty.
/// </summary>
[Serializable]
public class FbPostObject
{
	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	public string FeedMediaSource = string.Empty;

	public FbPostObject(string FeedToId)
	{
		this.FeedToId = FeedToId;
	}
}
