using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scrolled list of leaderboard rows; a tab change scrolls it back to where it started.
/// </summary>
public class LeaderboardList : MonoBehaviour
{
    public List<LeaderboardFrame> frames = new List<LeaderboardFrame>();
    private Vector3 startPosition;

    private void Awake()
    {
        startPosition = transform.localPosition;
        if (frames.Count == 0)
        {
            frames.AddRange(GetComponentsInChildren<LeaderboardFrame>(true));
        }
    }

    public void ToStartPosition()
    {
        transform.localPosition = startPosition;
    }
}
