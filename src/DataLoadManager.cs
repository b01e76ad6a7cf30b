using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Downloads the images (photos, gifts, achievements) and reads the feed texts.</summary>
public class DataLoadManager : Singleton<DataLoadManager>
{
    public const string FeedFileName = "PokerFeed";

    private readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();

    /// <summary>
    /// Downloads the image at url (once; later calls reuse it), shows it on the target's Image or
    /// SpriteRenderer, then calls onLoaded. A failed download is logged and calls nothing.
    /// </summary>
    public IEnumerator LoadPhoto(string url, GameObject target, Action onLoaded = null)
    {
        if (string.IsNullOrEmpty(url) || target == null)
        {
            yield break;
        }
        Sprite sprite;
        if (!loaded.TryGetValue(url, out sprite))
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("LoadPhoto " + url + ": " + www.error);
                yield break;
            }
            Texture2D texture = www.texture;
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            loaded[url] = sprite;
        }
        if (target == null)
        {
            yield break;
        }
        Image image = target.GetComponent<Image>();
        SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
        if (image != null)
        {
            image.sprite = sprite;
        }
        else if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    /// <summary>The Facebook feed texts (Resources/PokerFeed.xml), or null without the file.</summary>
    public XDocument GetXmlPokerFeed()
    {
        TextAsset file = Resources.Load<TextAsset>(FeedFileName);
        return file == null ? null : XDocument.Parse(file.text);
    }
}
