using UnityEngine;

/// <summary>
/// Shares a feed about a player (e.g. a jackpot winner) on Facebook through FacebookPost. The text
/// is the feed text named feed (FacebookPost.feedDataList), with {name} replaced by userName; the
/// picture is the configuration's feed image of that name.
/// </summary>
public class FbPostButton : MonoBehaviour, ICustomButton
{
    [HideInInspector]
    public string userName;
    public string feed = "jackpot";

    public void Click()
    {
        FacebookPost post = Provider.Instance.FacebookPost;
        if (post.feedDataList == null)
        {
            post.InitFeedDataList();
        }
        var config = Singleton<ConfigurationData>.Instance.pokerConfiguration;
        FbPostObject data = new FbPostObject(string.Empty);
        foreach (var app in config.apps.apps)
        {
            if (app.network == "facebook")
            {
                data.FeedLink = app.link;
            }
        }
        foreach (var url in config.urls.urls)
        {
            if (url.type == "feeds" && config.feeds.feeds.ContainsKey(feed))
            {
                data.FeedPicture = url.path + config.feeds.feeds[feed];
            }
        }
        string text;
        post.feedDataList.TryGetValue(feed, out text);
        data.FeedLinkName = userName;
        data.FeedLinkDescription = (text ?? string.Empty).Replace("{name}", userName);
        post.PostFbMessage(data);
    }
}
