using UnityEngine;

/// <summary>What the login brings from the server: the account, its data, the achievements and the rooms.</summary>
public class DirectoryHolder : Singleton<DirectoryHolder>
{
    public User user;
    public UseData userData;
    public Achievements achievements;
    public CurrentRooms rooms;
}
