using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One of the three pages of club members (slots Left, Center, Right, ProClubViewMembers.step
/// apart, Center at x 0). It fills its rows when ProClubViewMembers sends the page for its slot,
/// slides one slot on ProClubViewMembers.OnMove and raises OnMoveEnd when the slide is over.
/// </summary>
public class ClubMembersPage : MonoBehaviour
{
    [Serializable]
    public class Row
    {
        public GameObject root;
        public GameObject photo;
        public tk2dTextMesh userName;
        public tk2dTextMesh level;
        public tk2dTextMesh balance;
    }

    public static event EventHandler OnMoveEnd;

    public FramePosition curPosition;
    public Row[] rows;

    private float smoothTime = 0.2f;
    private float delta = 0.8f;

    private void OnEnable()
    {
        ProClubViewMembers.OnSetFramePeople += SetPeople;
        ProClubViewMembers.OnMove += Move;
    }

    private void OnDisable()
    {
        ProClubViewMembers.OnSetFramePeople -= SetPeople;
        ProClubViewMembers.OnMove -= Move;
    }

    private void SetPeople(object sender, SetMemberFrame e)
    {
        if (e.position != curPosition)
        {
            return;
        }
        for (int i = 0; i < rows.Length; i++)
        {
            ClubPeople.People people = e.pagePeople != null && i < e.pagePeople.Length ? e.pagePeople[i] : null;
            rows[i].root.SetActive(people != null);
            if (people != null)
            {
                rows[i].userName.text = Provider.Instance.Helper.ConvertPlayerName(people.name, 12);
                rows[i].level.text = people.level;
                rows[i].balance.text = Provider.Instance.Helper.ConvertMoney(people.balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT, 1);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(people.photo, rows[i].photo, null));
            }
        }
    }

    private void Move(object sender, FrameMove e)
    {
        StartCoroutine(Slide(e.moveLeft));
    }

    /// <summary>
    /// Eases to one step further (+x for a left move), then takes the next slot (wrapping Right to
    /// Left, or Left to Right) and stands at its exact x.
    /// </summary>
    private IEnumerator Slide(bool moveLeft)
    {
        float step = ProClubViewMembers.step;
        Vector3 end = new Vector3(transform.position.x + (moveLeft ? step : -step), transform.position.y, transform.position.z);
        Vector3 velocity = Vector3.zero;
        while (Math.Abs(transform.position.x - end.x) > delta)
        {
            transform.position = Vector3.SmoothDamp(transform.position, end, ref velocity, smoothTime);
            yield return new WaitForEndOfFrame();
        }
        curPosition = (FramePosition)(((int)curPosition + (moveLeft ? 1 : 2)) % 3);
        transform.position = new Vector3(((int)curPosition - 1) * step, end.y, end.z);
        if (OnMoveEnd != null)
        {
            OnMoveEnd(this, EventArgs.Empty);
        }
    }
}
