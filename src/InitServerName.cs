/*
 * Drives the server selection popup. Start fills a Dropdown with the configured server names and
 * selects the user's current server. Click toggles a separate server list panel and builds that
 * list the first time it opens. Reconnect connects to the server whose name matches the dropdown
 * caption and then closes the popup. After the panel changes, layout is rebuilt at once so the
 * content size is correct in the same frame.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class InitServerName : MonoBehaviour
{
    public Text currentServer;
    /// <summary>
    /// List built lazily by Click the first time the panel opens, guarded by its isInit flag.
    /// </summary>
    public ServersList serverList;

    public GameObject ContentObject;
    public GameObject ListBackGround;

    private int selectedServerId;

    public Dropdown servers;

    IEnumerator Start()
    {
        // Options are appended to whatever the dropdown already holds. When the entry for the
        // user's server id has been added, it waits for the end of the frame, selects that index
        // and then keeps adding the remaining servers.
        for (int i = 0; i < Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count; i++)//set servers
        {
            servers.options.Add(new Dropdown.OptionData(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].name));
            if(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].id == Singleton<DirectoryHolder>.Instance.user.serverId)
            {
                yield return new WaitForEndOfFrame();
                servers.value = i;
                servers.RefreshShownValue();
            }
        }
    }

    public void UpdateServerName()
    {
    }

    public void Click()
    {
        if (ListBackGround.activeSelf)
        {
            ListBackGround.SetActive(false);
        }
        else
        {
            ListBackGround.SetActive(true);

            if (!serverList.isInit)
            {
                serverList.InitList();
            }
        }

        // Recalculates layout now rather than at the next layout pass, so the content reflects the
        // toggled panel immediately.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentObject.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
    }

    public void ClearServerList()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every child is visited.
        for (int i = 0; i < ContentObject.transform.childCount; i++)
        {
            Destroy(ContentObject.transform.GetChild(i).gameObject);
        }

        ListBackGround.SetActive(false);

        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentObject.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Shows the name of the first server that is active (active == 1) and has the given id; if
    /// none matches, the text and selectedServerId keep their previous values.
    /// </summary>
    public void InitSelectedServer(int serverId)
    {
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count > 0)
        {
            for (int i = 0; i < Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count; i++)
            {
                if ((Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].active == 1) && (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].id == serverId))
                {
                    currentServer.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[i].name;
                    selectedServerId = serverId;
                    break;
                }
            }
        }
    }

    public void OnChange(int other)
    {
        Debug.LogError(other);
    }

    public void Reconnect()
    {
        StartCoroutine(_reconnect());
    }

    /// <summary>
    /// Waits for the end of the frame, resets the port index to 0, then finds the server id by its
    /// name, so the dropdown caption must equal a configured server name.
    /// </summary>
    IEnumerator _reconnect()
    {
        yield return new WaitForEndOfFrame();
        Provider.Instance.ConnectionManager.portIndex = 0;
        Provider.Instance.ApplicationManager.ReconnectToServer(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Find(pred => pred.name == servers.captionText.text).id, string.Empty);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
