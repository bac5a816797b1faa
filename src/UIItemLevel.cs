/*
 * One button in the level-select grid. Setting mLevelIndex redraws it: the button is unlocked when
 * curTopLevel is at least the index, and then shows a 1-based number and stars read from
 * PlayerPrefs. A click checks the locks in order: past the top level, then (outside general mode)
 * past normal-mode progress. It then builds a config id, and either opens the LevelLock window,
 * when this is the top level and its unlock condition fails, or raises EnterLevel.
 */
using Core.MVC;
using UnityEngine;

public class UIItemLevel : MonoBehaviour
{
    public UILabel LevelLabel;
    public UISprite LockSprite;
    public GameObject[] starArray;
    public GameObject vip;
    public GameObject Unlock;
    private int levelIndex;
    public int mLevelIndex
    {
        get { return levelIndex; }
        set
        {
            levelIndex = value;
            // For example, with curTopLevel 4, index 4 is unlocked and labeled "5", while index 5
            // is locked.
            if (LevelManager.Instance.curTopLevel >= value)
            {
                LevelLabel.gameObject.SetActive(true);
                LockSprite.gameObject.SetActive(false);
                LevelLabel.text = (value + 1).ToString();
                int starKey;
                if (UILevelWindow.IsGeneral())
                {
                    starKey = levelIndex;
                }
                else
                {
                    // Stars are stored under the bare index in general mode and under 2000 + index
                    // otherwise, so index 3 reads key "2003".
                    starKey = 2000 + levelIndex;
                }
                int starCount = PlayerPrefs.GetInt(starKey.ToString(), 0);
                SetCount(starCount);
                vip.SetActive(false);
                if (Unlock)
                {
                    Unlock.SetActive(false);
                }
            }
            else
            {
                LevelLabel.gameObject.SetActive(false);
                LockSprite.gameObject.SetActive(true);
                // The star row is hidden through the parent of the first star.
                starArray[0].transform.parent.gameObject.SetActive(false);
                vip.SetActive(false);
                if (Unlock)
                {
                    Unlock.SetActive(UILevelWindow.IsGeneral());
                }
            }
        }
    }

    public void OnLevelItemClick()
    {
        // curLevel is set before the lock checks, so a rejected click still changes it.
        LevelManager.Instance.curLevel = levelIndex;
        if (LevelManager.Instance.curTopLevel < levelIndex)
        {
            ManagerSound.Instance.PlaySound(UISound.UI_Button_Click);
            // Two messages: "not unlocked" when the level is exactly one past the top, "previous
            // not cleared" when it is further ahead. With top 4, index 5 gets the first and index
            // 7 the second.
            if (LevelManager.Instance.curTopLevel < levelIndex - 1)
            {
                UIManager.GetInstance().ShowMessageBox("前一关尚未通关", "取消", delegate
                {
                    UIManager.GetInstance().CloseMessageBox(null);
                });
            }
            else
            {
                UIManager.GetInstance().ShowMessageBox("本关尚未解锁，请选择其他关卡", "取消", delegate
                {
                    UIManager.GetInstance().CloseMessageBox(null);
                });
            }
            return;
        }
        if (!UILevelWindow.IsGeneral())
        {
            int _acLevel = LevelManager.Instance.GetNormalAcLevel();
            //解开大于1关 存在条件
            if (levelIndex > _acLevel)
            {
                UIManager.GetInstance().ShowMessageBox(string.Format("普通关第{0}关通过后才可继续", _acLevel + 1), "取消", delegate
                {
                    UIManager.GetInstance().CloseMessageBox(null);
                });
                return;
            }
        }
        int secondIndex;
        if (UILevelWindow.IsGeneral())
        {
            secondIndex = 1000;
        }
        else
        {
            secondIndex = 2000;
        }
        // For example, general-mode index 4 gives 1004, and the other mode gives 2004.
        int configLevel = levelIndex + secondIndex;
        // Only the highest reached level checks UnlockCondition. Earlier levels enter directly.
        if (LevelManager.Instance.curTopLevel == levelIndex && !LevelManager.Instance.UnlockCondition(configLevel))
        {
            ShowWindowData newData = new ShowWindowData();
            newData.parameters = configLevel;
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_LevelLock, newData);
        }
        else
        {
            ManagerSound.Instance.PlaySound(UISound.UI_Click_Enter);
            NotifyManager.RaiseEvent(EventTypes.EnterLevel, configLevel);
        }
    }

    /// <summary>
    /// The argument is a star count out of three. Values of 3 or more light all stars, and 0 or
    /// less lights none.
    /// </summary>
    public void SetCount(int _gold)
    {
        starArray[0].transform.parent.gameObject.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            if (i < _gold)
            {
                starArray[i].SetActive(true);
            }
            else
            {
                starArray[i].SetActive(false);
            }
        }
    }
}
