using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's news panel: asks the server for the news and shows the newest one.
/// </summary>
public class ViewNews : MonoBehaviour
{
    public static ViewNews Instance;
    public Text title;
    public Text text;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Provider.Instance.ConnectionManager.GetNews(GetNewsResponce);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Reply: {"success":true,"news":[{"title":..,"text":..}, ...]}, newest first.
    /// </summary>
    public void GetNewsResponce(string response)
    {
        if (string.IsNullOrEmpty(response))
        {
            return;
        }
        JObject reply = JObject.Parse(response);
        JArray news = reply["news"] as JArray;
        if (reply.Value<bool>("success") && news != null && news.Count > 0)
        {
            title.text = news[0].Value<string>("title");
            text.text = news[0].Value<string>("text");
        }
    }
}
