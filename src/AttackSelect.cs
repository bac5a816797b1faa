/*
 * A selectable icon slot. Init fills the count label, the icon, the selection frame and the lock
 * overlay, and a click reports the slot's id through one stored callback. A "Level" child label,
 * looked up in Awake, shows a per-id level read from PlayerPrefs.
 */
using UnityEngine;
using System;

public class AttackSelect : MonoBehaviour 
{
    public UILabel lblCount;
    public UISprite texIcon;
    public GameObject backGround;
    public GameObject selected;
    public GameObject selectedFrame;
    public GameObject objlock;

    Action<int> clickAction;
    int myId;

    UILabel lockLab;

    void Awake()
    {
        if (lockLab == null)
        {
            // The label may be absent; Init skips the level text when it is.
            lockLab = GameUtility.FindDeepChild<UILabel>(gameObject, "Level");
        }
    }

    public void Init(int id, int count, string icon, bool select, int unlocklevel, int addcount = 0)
    {
        myId = id;
        // With a bonus, the label reads for example "3+2" in green; otherwise it shows the plain
        // count in white. A count of 0 hides the label even when there is a bonus.
        if (addcount > 0)
        {
            lblCount.text = string.Format("{0}+{1}", count, addcount);
            lblCount.color = Color.green;
        }
        else
        {
            lblCount.text = count.ToString();
            lblCount.color = Color.white;
        }
        lblCount.gameObject.SetActive(count > 0);
        selectedFrame.SetActive(select);
        texIcon.spriteName = icon;
        selected.SetActive(false);
        // The slot is locked when the next normal level is below unlocklevel. For example, at
        // level 4, 5 < 6 locks the slot, while at level 6 it stays unlocked.
        objlock.SetActive(LevelManager.Instance.GetNormalAcLevel() + 1 < unlocklevel);

        if (lockLab != null)
        {
            lockLab.text = PlayerPrefs.GetInt(id + "level", 1).ToString();
        }
    }

    public void UpdateCount(int cn ,int lockcount)
    {
        lblCount.text = string.Format("{0}+{1}", cn, lockcount);
        lblCount.color = Color.green;
    }

    public void SetCount(int value)
    {
        lblCount.text = value.ToString();
    }

    public string GetIcon()
    {
        return texIcon.spriteName;
    }

    public void Selected(bool value)
    {
        selectedFrame.SetActive(value);
    }

    public void SureSelect()
    {
        selected.SetActive(true);
    }
    public void CancelSelect()
    {
        selected.SetActive(false);
    }

    public bool IsSelect()
    {
        return selected.activeSelf;
    }

    public void Show(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClick()
    {
        if (clickAction != null)
        {
            clickAction(myId);
        }
    }

    /// <summary>
    /// Replaces any earlier handler instead of adding another one.
    /// </summary>
    public void AddAction(Action<int> func)
    {
        clickAction = func;
    }




    public int GetId()
    {
        return myId;
    }

    public void SetId(int value)
    {
        myId = value;
    }

    public void Clear()
    {
        // Resets the id and icon only; the label's visibility and the lock overlay keep their
        // state.
        myId = 0;
        lblCount.text = string.Empty;
        selectedFrame.SetActive(false);
        texIcon.spriteName = string.Empty;
    }

    public bool IsLock()
    {
        return objlock.activeSelf;
    }
}
