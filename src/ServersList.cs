using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list InitServerName opens: one line (a copy of item, with a Text and a Button) for each
/// active configured server under InitServerName.ContentObject; a line's click chooses that server
/// in the dropdown, which InitServerName.Reconnect then uses.
/// </summary>
public class ServersList : MonoBehaviour
{
    public InitServerName serverName;
    public GameObject item;
    [HideInInspector]
    public bool isInit;

    public void InitList()
    {
        var servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
        for (int i = 0; i < servers.Count; i++)
        {
            if (servers[i].active == 1)
            {
                int index = i;
                GameObject line = Instantiate(item, serverName.ContentObject.transform);
                line.SetActive(true);
                line.GetComponentInChildren<Text>().text = servers[i].name;
                line.GetComponent<Button>().onClick.AddListener(() => Choose(index));
            }
        }
        isInit = true;
    }

    private void Choose(int index)
    {
        serverName.servers.value = index;
        serverName.servers.RefreshShownValue();
        serverName.InitSelectedServer(Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[index].id);
        serverName.ListBackGround.SetActive(false);
    }
}
