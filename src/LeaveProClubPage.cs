using UnityEngine;

/// <summary>
/// The club manager's leave page: names the club that a LeaveClubButton click leaves.
/// </summary>
public class LeaveProClubPage : MonoBehaviour
{
    public tk2dTextMesh clubName;
}
