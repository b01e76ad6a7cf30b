using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The poker configuration: speeds, bets, servers (host and ports), urls, gifts, levels, xp, apps
/// and feeds, read from Resources/PokerConfiguration.json.
/// </summary>
public class ConfigurationData : Singleton<ConfigurationData>
{
    public const string FileName = "PokerConfiguration";

    public PokerConfiguration pokerConfiguration;

    protected override void Awake()
    {
        base.Awake();
        Load();
    }

    public void Load()
    {
        TextAsset file = Resources.Load<TextAsset>(FileName);
        if (file == null)
        {
            Debug.LogError("ConfigurationData: Resources/" + FileName + " is missing");
            return;
        }
        pokerConfiguration = JsonConvert.DeserializeObject<PokerConfiguration>(file.text);
    }

    [Serializable]
    public class PokerConfiguration
    {
        public Speeds speeds;
        public Bets bets;
        public Servers servers;
        public Urls urls;
        public Gifts gifts;
        public Levels levels;
        public XP xp;
        public Apps apps;
        public Feeds feeds;
    }

    /// <summary>Game speeds; value is the seconds of a turn (a room's autoFold).</summary>
    [Serializable]
    public class Speeds
    {
        public List<SpeedData> speeds = new List<SpeedData>();

        [Serializable]
        public class SpeedData
        {
            public string name;
            public int value;
        }
    }

    /// <summary>Big blinds that a created room may have.</summary>
    [Serializable]
    public class Bets
    {
        public List<Bet> bets = new List<Bet>();

        [Serializable]
        public class Bet
        {
            public decimal value;
        }
    }

    [Serializable]
    public class Servers
    {
        public List<Server> servers = new List<Server>();

        /// <summary>A game server: its ports are tried in order (ConnectionManager.portIndex).</summary>
        [Serializable]
        public class Server
        {
            public int id;
            public string name;
            public string host;
            public List<int> ports = new List<int>();
            public int active;
        }
    }

    /// <summary>Image folders by type: achievements, gifts, clubs, feeds.</summary>
    [Serializable]
    public class Urls
    {
        public List<Url> urls = new List<Url>();

        [Serializable]
        public class Url
        {
            public string type;
            public string path;
        }
    }

    [Serializable]
    public class Gifts
    {
        public List<Gift> gifts = new List<Gift>();

        [Serializable]
        public class Gift
        {
            public int id;
            public string name;
            public string pic;
        }
    }

    /// <summary>Level N is levels[N - 1]: its name and the xp it starts at.</summary>
    [Serializable]
    public class Levels
    {
        public List<Level> levels = new List<Level>();

        [Serializable]
        public class Level
        {
            public string name;
            public int xp;
        }
    }

    /// <summary>The xp that a win with each combination brings.</summary>
    [Serializable]
    public class XP
    {
        public List<XpData> dataList = new List<XpData>();

        [Serializable]
        public class XpData
        {
            public string code;
            public string xp;
        }
    }

    [Serializable]
    public class Apps
    {
        public List<App> apps = new List<App>();

        [Serializable]
        public class App
        {
            public string network;
            public string link;
            public string invite;
        }
    }

    /// <summary>Feed image names by feed (welcome, jackpot, ...), under the "feeds" url.</summary>
    [Serializable]
    public class Feeds
    {
        public Dictionary<string, string> feeds = new Dictionary<string, string>();
    }
}
