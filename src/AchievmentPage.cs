/*
 * Shows the poker achievements from the directory in pages of ten, reusing a fixed list of frame
 * slots. Start reads the image base URL from the configuration's "achievements" entry, keeps only
 * the MP_POKER entries, and loads page one. LoadAchievement fills one slot per frame, starts each
 * photo download and tints earned frames with activColor. blockClick is set while a page loads, so
 * the arrow handlers ignore clicks until the coroutine ends. OnEnable returns to page one each
 * time the object is shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievmentPage : MonoBehaviour
{
    private string urlPath = string.Empty;
    [SerializeField] private List<AchievementFrame> frames = new List<AchievementFrame>();
    private int page = 1;
    private int column = 1;
    public int columnCount;
    const string imageSize = "256x256/";
    public Color defaultColor;
    public Color activColor;
    private List<Achievements.Achievement> achievements;
    private bool blockClick;
    private int row = 0;
    private float lastFramePosY = 0f;

    private void Start()
    {
        columnCount = columnCount - 1;
        InitMainPath();
        achievements = GetAchievement(Singleton<DirectoryHolder>.Instance.achievements.achievements);
        InitAchievement();
    }

    private void OnEnable()
    {
        page = 1;
        // On the very first enable this runs before Start, while achievements is still null, so
        // Start alone does the first load.
        if(achievements != null)
            InitAchievement();
    }

    private void InitMainPath()
    {
        // If several entries have type "achievements", the last one wins. With none, urlPath stays
        // empty and paths start at the size folder.
        foreach(ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            if (url.type == "achievements")
            {
                urlPath = url.path;
            }
        }
    }

    private void InitAchievement()
    {
        blockClick = true;
        StartCoroutine(LoadAchievement(achievements, 0));
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
    }

    private IEnumerator LoadAchievement(List<Achievements.Achievement> achievement, int index)
    {
        AchievementFrame frame = null;
        // lastCount is the exclusive end index for the page. For example, page 2 with 25 items
        // gives 20, so items 10 to 19 fill slots 0 to 9. Page 3 gives min(30, 25) = 25, so only
        // slots 0 to 4 are used.
        int lastCount = 10 * page;
        if (lastCount > achievement.Count)
        {
            lastCount = achievement.Count;
        }

        // Every slot is hidden first, so a short last page leaves the unused slots hidden.
        for (int i = 0; i < frames.Count; i++)
        {
            frames[i].gameObject.SetActive(false);
        }
       
        // j counts slots while index counts list items, and the loop stops on index alone. frames
        // must therefore hold at least ten slots, or frames[j] runs out of range.
        for (int j = 0; index < lastCount; j++)
        {

            frame = frames[j].GetComponent<AchievementFrame>();
            frame.gameObject.SetActive(true);
            if (frame.my_name != null)
            {
                frame.my_name.text = achievement[index].name;
            }

            frame.id = achievement[index].id;
            
            // Each slot starts in defaultColor and with the default sprite. SetAchievementState
            // then re-tints the earned ones.
            SetFrameAlpha(frame, defaultColor);
            frames[j].SetDefaulImage();
            
            // The download runs as its own coroutine, and SetVisible shows the photo once it
            // arrives. Paging on can leave earlier downloads still running.
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(GetPath(achievement[index].pic), frame.photo.gameObject, frame.SetVisible));
            // This rescans every active child frame, not only the one just filled. A frame filled
            // earlier on this page keeps its earned tint.
            SetAchievementState(achievement[index]);

            // Waiting one frame per slot makes slots appear one by one, and keeps blockClick true
            // until the last slot is filled.
            yield return new WaitForEndOfFrame();
            index++;
        }

        blockClick = false;
    }

    private string GetPath(string pic)
    {
        return urlPath + imageSize + pic;
    }   

    /// <summary>
    /// includeInactive is true, so images on hidden children, such as a photo not yet loaded, are
    /// tinted as well.
    /// </summary>
    private void SetFrameAlpha(AchievementFrame frame, Color color)
    {
        var images = frame.GetComponentsInChildren<Image>(true);
        foreach (Image image in images)
        {
            image.color = color;
        }
    }

    private void SetAchievementState(Achievements.Achievement achievement)
    {
        var tempFrames = GetComponentsInChildren<AchievementFrame>();
        for (int i = 0; i < tempFrames.Length; i++)
        {
            // A frame counts as earned when the profile holds any entry whose achievement id
            // equals the frame's id.
            var list = Singleton<PlayerHolder>.Instance.userProfile.achievements.FindAll((pred) => pred.achievement.id == tempFrames[i].id);
            if (list.Count > 0)
            {
                SetFrameAlpha(tempFrames[i], activColor);
            }
        }
    }

    private void EnablePlayerAchievemnt(List<Achievements.Achievement> list)
    {
        foreach (var playerAch in Singleton<PlayerHolder>.Instance.userProfile.achievements)
        {
            foreach (Achievements.Achievement achievement in list)
            {
                if (playerAch.achievement.id == achievement.id)
                {
                    SetFrameAlpha(frames[achievement.id], activColor);
                }
            }
        }
    }

    private void SetGroupHeaderText(List<Achievements.Achievement> achievement, int nameIndex)
    {
        int currentAchievementCount = 0;
        for (int i = 0; i < achievement.Count; i++)
        {
            for (int j = 0; j < Singleton<PlayerHolder>.Instance.userProfile.achievements.Count; j++)
            {
                if (Singleton<PlayerHolder>.Instance.userProfile.achievements[j].achievement_id == achievement[i].id)
                    currentAchievementCount++;
            }
        }
    }

    private List<Achievements.Achievement> GetAchievement(List<Achievements.Achievement> list)
    {
        // The game name is matched case-insensitively, so "mp_poker" is kept too.
        return list.FindAll(x => x.game.Equals("MP_POKER", System.StringComparison.OrdinalIgnoreCase));            
    }

    private List<Achievements.Achievement> GetAchievementBySection(List<Achievements.Achievement> list, int section)
    {
        return list.FindAll(x => x.section == section);
    }

    public void LeftClick()
    {            
        if (!blockClick)
        {
            // Going back from page 2 starts at index (2-1)*10 = 10.
            if (page > 1)
            {
                page--;
                blockClick = true;
                StartCoroutine(LoadAchievement(achievements, (page - 1) * 10));
            }
        }
    }

    public void RightClick()
    {
        
        if (!blockClick)
        {
            // Page limits use the poker list's count, e.g. 25 gives pages 1 to 3: 25/10 = 2, and
            // the 5 left over add one more page.
            if (page < achievements.Count/10)
            {
                page++;
                blockClick = true;
                StartCoroutine(LoadAchievement(achievements, (page - 1) * 10));
            } else if (page == achievements.Count / 10)
            {
                // Reached only on the page equal to count/10. It moves on only if that division
                // left a remainder, so with exactly 20 items page 2 is the last.
                int pageCounter = achievements.Count / 10;
                if (pageCounter * 10 < achievements.Count) {
                    page++;
                    blockClick = true;
                    StartCoroutine(LoadAchievement(achievements, (page - 1) * 10));
                }
            }
        }
    }


}
