using UnityEngine;

/// <summary>
/// The club manager's details page: ProClubManagerController fills it from the server's club
/// details.
/// </summary>
public class ProClubDetails : MonoBehaviour
{
    public tk2dTextMesh header;
    public tk2dTextMesh clubName;
    public tk2dTextMesh clubRank;
    public tk2dTextMesh clubBonus;
    public tk2dTextMesh clubMembers;
    public tk2dTextMesh clubRespect;
    public tk2dTextMesh multiplier;
    public GameObject image;
}
