/*
 * Shows one achievement row. Init reads a TemplateAchievement once: it binds the four reward icon
 * and label slots, parses the condition and reward strings, and hides the claim button. After
 * that, UpdateProgressBar reads the player's current progress from PlayerPrefs for the parsed
 * condition, fills the count label and slider, and shows the claim button once the target is
 * reached. A positive PlayerPrefs value under "Ach" plus the ID hides the whole row. The read-only
 * properties give the caller the diamond reward, the ID and the target.
 */
using UnityEngine;
using System;



public class AchvItem : MonoBehaviour
{


    /// <summary>
    /// Reward icon and count slots, matched by index; Init fills both from the Rews/icon1 to
    /// Rews/icon4 children.
    /// </summary>
    UISprite[] m_ItemSpriteArray;
    UILabel[] m_ItemNumLabelArray;
    /// <summary>
    /// Number of reward slots; Init hides every slot after the last reward group it fills.
    /// </summary>
    private const int maxRew = 4;
    public UILabel lblDiscribe;
    public UILabel lblCount;
    public GameObject btnGet;
    public UISlider progressBar;
    public int tabId;

    int m_iID = 0;
    string m_strMsg;

    /// <summary>
    /// Parsed from the "condition;param1;param2" Condition string; m_Param1 is used as a
    /// PlayerPrefs key part or a level number depending on the condition, and m_Param2 is the
    /// target count in every case.
    /// </summary>
    AchCondition m_AchCondition;

    int m_Param1;
    int m_Param2;
    int m_iDiamond;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="templete"></param>
    public void Init(TemplateAchievement templete)
    {

        m_ItemNumLabelArray = new UILabel[4];
        m_ItemNumLabelArray[0] = GameUtility.FindDeepChild<UILabel>(gameObject,"Rews/icon1/Label1");
        m_ItemNumLabelArray[1] = GameUtility.FindDeepChild<UILabel>(gameObject,"Rews/icon2/Label2");
        m_ItemNumLabelArray[2] = GameUtility.FindDeepChild<UILabel>(gameObject,"Rews/icon3/Label3");
        m_ItemNumLabelArray[3] = GameUtility.FindDeepChild<UILabel>(gameObject,"Rews/icon4/Label4");

        m_ItemSpriteArray = new UISprite[4];
        m_ItemSpriteArray[0] = GameUtility.FindDeepChild<UISprite>(gameObject, "Rews/icon1");
        m_ItemSpriteArray[1] = GameUtility.FindDeepChild<UISprite>(gameObject,"Rews/icon2");
        m_ItemSpriteArray[2] = GameUtility.FindDeepChild<UISprite>(gameObject,"Rews/icon3");
        m_ItemSpriteArray[3] = GameUtility.FindDeepChild<UISprite>(gameObject,"Rews/icon4");

        m_iDiamond = templete.RewDiamond;

        m_iID = templete.ID;
        lblDiscribe.text = templete.Describe;
        // Placeholder text and fill; UpdateProgressBar overwrites both for every condition its
        // switch handles.
        lblCount.text = "0/50";
        m_strMsg = templete.GetMsg;
        progressBar.value = 0.2f;

        // Condition must hold at least three ';'-separated integers, or int.Parse throws; the
        // first one is cast to AchCondition.
        var strArray = templete.Condition.Split(new char[] { ';' });
        m_AchCondition = (AchCondition)int.Parse(strArray[0]);
        m_Param1 = int.Parse(strArray[1]);
        m_Param2 = int.Parse(strArray[2]);
        // Reward string is read in groups of three fields: the second field of each group is an
        // item id turned into an icon name, and the third is shown as the count. E.g.
        // "a;7;3;b;9;1" fills slots 0 and 1 with icons for 7 and 9 and counts "3" and "1", then
        // slots 2 and 3 are hidden; there must be at most maxRew groups and a multiple of three
        // fields.
        var strItemArray = templete.GetMsg.Split(new char[]{';'});
		int index = 0;

		for(int i = 0; i < strItemArray.Length; i +=3)
		{
			m_ItemNumLabelArray[index].text = strItemArray[i+2];
			m_ItemSpriteArray[index].spriteName = ConstantFun.GetItemIcon(int.Parse(strItemArray[i+1]));
            m_ItemNumLabelArray[index].gameObject.SetActive(true);
            m_ItemSpriteArray[index].gameObject.SetActive(true);
			index++;
		}
		// Continues from the first unused slot so that slots left over in the prefab are hidden.
		for(; index < maxRew; index++)
		{
            m_ItemNumLabelArray[index].gameObject.SetActive(false);
		    m_ItemSpriteArray[index].gameObject.SetActive(false);
		}

        // Claim button stays hidden until UpdateProgressBar finds the target reached.
        btnGet.SetActive(false);

       

    }

    /// <summary>
    /// Returns the raw GetMsg reward string stored by Init.
    /// </summary>
    public string ItemGet
    {
        get
        {
            return m_strMsg;
        }
    }

	//进度条更新
    public bool UpdateProgressBar()
    {
        // Each case reads one PlayerPrefs counter, writes "current / target", sets the slider to
        // current divided by target, and shows the claim button when current >= m_Param2. E.g. 30
        // with target 50 gives "30 / 50", 0.6 and a hidden button. A condition not listed leaves
        // the label, slider and button as they were.
        switch (m_AchCondition)       {
            case AchCondition.ACondition_Building_Destory:     //摧毁建筑
                int count = PlayerPrefs.GetInt(m_Param1.ToString(), 0);
                lblCount.text = count.ToString() + " / " + m_Param2.ToString();
                progressBar.value = count * 1.0f / m_Param2;
                btnGet.SetActive(count>=m_Param2?true:false);
                break;
            case AchCondition.ACondition_Military_Upgrade:         //升级态兵           
                // Level defaults to 1, so an entry never written shows 1 rather than 0.
                int level = PlayerPrefs.GetInt(m_Param1.ToString() + "level", 1);
                lblCount.text = level.ToString() + " / " + m_Param2.ToString();
                progressBar.value = level * 1.0f / m_Param2;
                btnGet.SetActive(level >= m_Param2 ? true : false);
                break;
            case AchCondition.ACondition_Bomb_UseCount:            //使用炸弹        
                int useCount = PlayerPrefs.GetInt(m_Param1.ToString() + "use", 0);
                lblCount.text = useCount.ToString() + " / " + m_Param2.ToString();
                progressBar.value = useCount * 1.0f / m_Param2;
                btnGet.SetActive(useCount >= m_Param2 ? true : false);
                break;
            case AchCondition.ACondition_Normal_AllStarCount:     //总共星星数量
                int starCount = 0;
                // Sums the stars stored under every level key from "0" up to and including
                // GetMaxLevel.
                for (int i = 0; i <= LevelManager.Instance.GetMaxLevel(); i++)//0号教学，设置为0
                {
                    starCount += PlayerPrefs.GetInt(i.ToString(), 0);
                }
                lblCount.text = starCount.ToString() + " / " + m_Param2.ToString();
                progressBar.value = starCount * 1.0f / m_Param2;
                btnGet.SetActive(starCount >= m_Param2 ? true : false);
                break;
            case AchCondition.ACondition_Difficult_AllStarCount:
                starCount = 0;
                for (int i = 0; i <= LevelManager.Instance.GetMaxLevel(); i++)
                {
                    // Same sum, but over keys offset by 2000.
                    starCount += PlayerPrefs.GetInt((i + 2000).ToString(), 0);
                }
                lblCount.text = starCount.ToString() + " / " + m_Param2.ToString();
                progressBar.value = starCount * 1.0f / m_Param2;
                btnGet.SetActive(starCount >= m_Param2 ? true : false);
                break;
            case AchCondition.ACondition_Appoint_Normal_StarCount:      //指定关卡数量                     
                // m_Param1 is one-based here: a value of 5 reads key "4".
                starCount = PlayerPrefs.GetInt((m_Param1 - 1).ToString(), 0);
                lblCount.text = starCount.ToString() + " / " + m_Param2.ToString();
                progressBar.value = starCount * 1.0f / m_Param2;
                btnGet.SetActive(starCount >= m_Param2 ? true : false);
                break;
            case AchCondition.ACondition_Appoint_Difficult_StarCount:
                // Same one-based mapping plus the 2000 offset: an m_Param1 of 5 reads key "2004".
                starCount = PlayerPrefs.GetInt((m_Param1 - 1 + 2000).ToString(), 0);
                lblCount.text = starCount.ToString() + " / " + m_Param2.ToString();
                progressBar.value = starCount * 1.0f / m_Param2;
                btnGet.SetActive(starCount >= m_Param2 ? true : false);
                break;
        }
        // A positive flag hides the row and the button after the update, so the method returns
        // false for that achievement.
        if(PlayerPrefs.GetInt("Ach"+m_iID.ToString(),0) > 0)
        {
            gameObject.SetActive(false);
            btnGet.SetActive(false);
        }

        // Result tells the caller whether the reward can be claimed now.
        return btnGet.activeSelf;
    }



    public int Diamond
    {
        get{
            return m_iDiamond;
        }
    }

    public int AchiverID
    {
        get{
            return m_iID;
        }
    }

    /// <summary>
    /// Target of the condition, the third field of Condition.
    /// </summary>
    public int TargetCount
    {
        get
                {
          return m_Param2;
                 }
    }


}
