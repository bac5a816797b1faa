/*
 * Window for upgrading effects with materials. On awake it creates one StudyItem per effect in the
 * EffectProp table, each showing its PlayerPrefs level over its maximum, and it wires item clicks
 * to ItemClick and the upgrade button to UpgradeItem. ItemClick stores the chosen id in
 * m_CurItemId, which UpgradeItem, UpdateInfo and ProcessUpgrade all read. UpgradeItem looks up the
 * material cost of the current level. If materials are short, it opens a diamond exchange window
 * whose confirm callback either sends the player to the shop or spends diamonds and materials;
 * otherwise it deducts the materials directly. Both successful paths end in ProcessUpgrade, which
 * saves the next level and refreshes the panel and the item flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStudy : UIBaseWindow 
{
        
    UIGrid m_ItemGrid;
    UpdateNum m_Stuff_1;
    UpdateNum m_Stuff_2;
    UpdateNum m_Stuff_3;
    List<StudyItem> m_ListStudyItem;
    UILabel m_NameLabel;
    UILabel m_BaseInfoLabel;
    UILabel m_UpgradeInfoLabel;
    GameObject m_UpgradeBtn;
    /// <summary>
    /// Three material slots of the cost panel, matched by index; UpdateInfo fills one slot per
    /// id;count pair.
    /// </summary>
    UISprite[] m_UpgradeSpriteArray;
    UILabel[] m_UpgradeNumArray;

    const int ItemCountPerRow = 3;


    // 当前选项
    int m_CurItemId = 0;

    //=======================================================
     /// <summary>
    /// 初始化窗体
    /// </summary>
    public override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        // 设置窗体属性
        InitWindowData();

        windowID = WindowID.WindowID_Study;
        // Return handler opens the level window and reports the return as handled.
        RegisterReturnLogic(RetrunPreLogic);

        m_ItemGrid =  GameUtility.FindDeepChild<UIGrid>(gameObject, "ItemGrid");
        m_Stuff_1 = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff1");
        m_Stuff_2 = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff2");
        m_Stuff_3 = GameUtility.FindDeepChild<UpdateNum>(gameObject, "Top/Stuff3");
        m_NameLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"baseInfo/name");
        m_BaseInfoLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"baseInfo/description");
        m_UpgradeInfoLabel = GameUtility.FindDeepChild<UILabel>(gameObject,"upgradeInfo/description");
        m_UpgradeBtn = GameUtility.FindDeepChild(gameObject,"upgradeInfo/upgradeBtn").gameObject;

        m_UpgradeSpriteArray = new UISprite[3];
        m_UpgradeNumArray = new UILabel[3];
        m_UpgradeSpriteArray[0] = GameUtility.FindDeepChild<UISprite>(gameObject,"upgradeInfo/Stuff1/icon");
        m_UpgradeSpriteArray[1] = GameUtility.FindDeepChild<UISprite>(gameObject,"upgradeInfo/Stuff2/icon");
        m_UpgradeSpriteArray[2] = GameUtility.FindDeepChild<UISprite>(gameObject,"upgradeInfo/Stuff3/icon");

        m_UpgradeNumArray[0] = GameUtility.FindDeepChild<UILabel>(gameObject,"upgradeInfo/Stuff1/Label");
        m_UpgradeNumArray[1] = GameUtility.FindDeepChild<UILabel>(gameObject,"upgradeInfo/Stuff2/Label");
        m_UpgradeNumArray[2] = GameUtility.FindDeepChild<UILabel>(gameObject,"upgradeInfo/Stuff3/Label");

   
        //加载数据
        m_ListStudyItem = new List<StudyItem>();

        // Each key is an effect id. Its level is read from PlayerPrefs under that id (default 1),
        // and the number of rows for the id serves as the maximum level, so level 2 of 5 rows
        // shows "2/5".
        var mapEffect = CsvDoubleKeyManager.Instance.GetCsv<EffectProp>();
        foreach (var element in mapEffect)
        {
            GameObject itemObj = NGUITools.AddChild(m_ItemGrid.gameObject,Resources.Load<GameObject>("UserInterface/Prefab/StudyItem"));
            StudyItem item = itemObj.GetComponent<StudyItem>();
            var level = PlayerPrefs.GetInt(element.Key.ToString(),1);
            var count = CsvDoubleKeyManager.Instance.GetDataByType<EffectProp>(element.Key).Count;
            // Icon comes from the entry at index 1 of that effect's data.
            item.Init(element.Key,level.ToString() + "/" + count.ToString(),element.Value[1].aIcon,false);
            UIBtnListener lisenter = UIBtnListener.Get(itemObj);
            // Click passes the effect id, so ItemClick receives the id, not the position in the
            // list.
            lisenter.SetClickListener(ItemClick,element.Key);
            m_ListStudyItem.Add(item);
        }

        // Lays out the grid once all children have been added.
        m_ItemGrid.Reposition();

        UIEventListener.Get(m_UpgradeBtn).onClick = (obj) =>
        {
            UpgradeItem();
        };
    }

    /// <summary>
    /// 初始化所有成员变量
    /// </summary>
    public override void InitWindowData()
    {
        base.InitWindowData();

        // 设置窗体属性
        windowData.windowShowMode = UIWindowShowMode.HideOther;
        windowData.windowType = UIWindowType.Normal;
        windowData.windowColliderMode = UIWindowColliderMode.None;
    }

    /// <summary>
    /// 返回上一个界面
    /// </summary>
    /// <returns></returns>
    private bool RetrunPreLogic()
    {
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_Level);
        return true;
    }

    /// <summary>
    /// 显示此窗体
    /// </summary>
    public override void ShowWindow(object data = null)
    {
        base.ShowWindow(data);

        // Selects the first created item on every show, so the effect table must have produced at
        // least one item; the top material counts are then refreshed.
        ItemClick(m_ListStudyItem[0].gameObject,m_ListStudyItem[0].GetID());
        UpdateStuffInfo();

        //升级弹出界面的标识更新
        m_ListStudyItem.ApplyAllItem(item=>{
            item.UpdateFlag();
        });
       
       

    }

    


    /// <summary>
    /// 点击物件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>
    public void ItemClick(GameObject go,int index)
    {
        // Stored first because UpdateInfo and any later upgrade read m_CurItemId.
        m_CurItemId = index;

        // Clears every selection before marking the clicked one, so exactly one item is shown
        // selected.
        m_ListStudyItem.ApplyAllItem(item=>{
            item.Selected(false);
        });

        go.GetComponent<StudyItem>().Selected(true);


        // Upgrade button and next-level text appear only below the maximum; at 5 of 5 both are
        // hidden.
        int curLevel = PlayerPrefs.GetInt(index.ToString(),1);
        int maxLevel = CsvDoubleKeyManager.Instance.GetDataByType<EffectProp>(index).Count;
        m_UpgradeBtn.SetActive(curLevel < maxLevel);
        m_UpgradeInfoLabel.gameObject.SetActive(curLevel < maxLevel);
        UpdateInfo(curLevel,maxLevel);
        
    }

    /// <summary>
    /// 升级
    /// </summary>
    private void UpgradeItem()
    {
        //1.检查是否有足够的材料
        int level = PlayerPrefs.GetInt(m_CurItemId.ToString(),1);
        // Cost comes from the row for the current level; Des_Stuff holds id;count pairs.
        var effect = CsvDoubleKeyManager.Instance.GetData<EffectProp>(m_CurItemId,level);
        string [] stuffArray = effect.Des_Stuff.Split(new char[]{';'});

        float diamondCount = 0;

        List<int> stuffCount = new List<int>();

        List<string> sStuffIcon = new List<string>();

        List<int> lackStuffIds = new List<int>();
        Dictionary<int,int> enoughStuffCounts = new Dictionary<int, int>();
        // Sorts each requirement into one of two groups. Missing materials have their shortfall
        // priced in diamonds using the StuffExchange "ratio" looked up by id minus 50001.
        // Materials already held in full are kept with their cost.
        for(int i = 0,length = stuffArray.Length; i < length; i +=2)
        {
            var count = int.Parse(stuffArray[i+1]);
            var curCount = PlayerPrefs.GetInt(stuffArray[i],0);
            if(count > curCount)
            {
                //小于 则  计算钻石
                 float diamond = (count - curCount) * StuffExchange.Instance().getFloat(int.Parse(stuffArray[i])-50001,"ratio");
                 diamondCount += diamond;

                 stuffCount.Add(count - curCount);

                sStuffIcon.Add(ConstantFun.GetItemIcon(int.Parse(stuffArray[i])));

                lackStuffIds.Add(int.Parse(stuffArray[i]));
            }else{
                enoughStuffCounts.Add(int.Parse(stuffArray[i]),count);
            }
        }

        // Adding 0.5 and then truncating rounds the total to the nearest whole number, with 1 as
        // the minimum: 1.2 gives 1, 0.2 gives 1 and 2.6 gives 3.
        if(diamondCount > 0.0f)
        {
            diamondCount += 0.5f;
            if(diamondCount < 1.0f)
            {
                diamondCount = 1.0f;
            }
            //提示钻石兑换钱
            int m_need_diamond = (int)diamondCount;
            // Callback runs on confirm; it reads the diamond balance under key 50000 and hides the
            // exchange window before deciding.
            UIManager.GetInstance().ShowDiamondExchange(m_need_diamond,stuffCount.ToArray(),sStuffIcon.ToArray(),gameObj=>{
                int diamondID = 50000;
               int count = PlayerPrefs.GetInt(diamondID.ToString());
               UIManager.GetInstance().HideWindow(WindowID.WindowID_DiamondExchange);

               // Too few diamonds opens the shop with 50000 as its parameter and leaves materials
               // and level unchanged.
               if(m_need_diamond > count)
               {
                       ShowWindowData obj = new ShowWindowData();
                       obj.parameters = diamondID;
                    UIManager.GetInstance().ShowWindow(WindowID.WindowID_Shop,obj);
               }else{
                   // Deducts and saves the diamonds, then updates the top bar if it exists.
                   count -= m_need_diamond;
                    PlayerPrefs.SetInt(diamondID.ToString(),count);

                    var topBar = (UITopbar)UIManager.GetInstance().GetGameWindow(WindowID.WindowID_TopBar);
                    if(topBar)
                    {
                        topBar.SetDiamondCount(count);
                    }

                    // Missing materials drop to 0 because diamonds covered the shortfall;
                    // materials held in full are reduced by their whole cost.
                    for(int i = 0,length = lackStuffIds.Count; i < length; i++)
                    {
                        //消费材料
                        PlayerPrefs.SetInt(lackStuffIds[i].ToString(),0);
                    }

                    foreach(var element in enoughStuffCounts)
                    {
                         PlayerPrefs.SetInt(element.Key.ToString(),PlayerPrefs.GetInt(element.Key.ToString())-element.Value);
                    }

                   UpdateStuffInfo();
                   ProcessUpgrade(level);
               }
               
            });
            // Returns without upgrading; the upgrade happens only inside the confirm callback.
            return ;
          
        }
        else
        {
            // All materials suffice on this path, so each stored count is reduced by its cost.
            for(int i = 0,length = stuffArray.Length; i < length; i +=2)
            {
                var count = int.Parse(stuffArray[i+1]);
                var curCount = PlayerPrefs.GetInt(stuffArray[i],0);
                PlayerPrefs.SetInt(stuffArray[i],curCount-count);
            }
            UpdateStuffInfo();
    
            ProcessUpgrade(level);
        }

       
       

       
    }

    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="level"></param>
    /// <param name="count"></param>
    private void UpdateInfo(int level,int count)
    {

        // Updates only the list item whose id matches the current selection.
        m_ListStudyItem.ApplyAllItem(x=>{
             if(x.GetID() == m_CurItemId)
             {
                 x.SetLevel(level.ToString() + "/" + count.ToString());
             }
        });

        // Shows the data for the level passed in, so after ProcessUpgrade the panel describes the
        // new level.
        EffectProp effect = CsvDoubleKeyManager.Instance.GetData<EffectProp>(m_CurItemId,level);

        string [] stuffArray = effect.Des_Stuff.Split(new char[]{';'});
        int index = 0;
        // Only three slots exist, so Des_Stuff must hold at most three pairs; slots beyond the
        // pairs keep their earlier contents.
        for(int i = 0,length = stuffArray.Length; i < length; i +=2)
        {
            m_UpgradeSpriteArray[index].spriteName = ConstantFun.GetItemIcon(int.Parse(stuffArray[i]));
            m_UpgradeNumArray[index].text = stuffArray[i+1];
            index ++;
        }



        m_NameLabel.text = effect.Des_Name;

        m_BaseInfoLabel.text = ConstantFun.SplitLine(effect.Des_BaseInfo);

        m_UpgradeInfoLabel.text = ConstantFun.SplitLine(effect.Des_NextAdd);
    }

    private void UpdateStuffInfo()
    {
         // Top bar counts for the three material keys, each defaulting to 0.
         m_Stuff_1.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.WATER_BOX).ToString(),0));
         m_Stuff_2.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.SHIELD).ToString(),0));
         m_Stuff_3.SetCount(PlayerPrefs.GetInt(((int)PlayerPrefsKeys.STRONG_MEDICINE).ToString(),0));
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="curLevel"></param>
    private void ProcessUpgrade(int curLevel)
    {
        // Saves the next level under the effect id, then repeats ItemClick's maximum-level check
        // with the new value.
        curLevel ++;
        PlayerPrefs.SetInt(m_CurItemId.ToString(),curLevel);
        int maxLevel = CsvDoubleKeyManager.Instance.GetDataByType<EffectProp>(m_CurItemId).Count;
        m_UpgradeBtn.SetActive(curLevel < maxLevel);
        m_UpgradeInfoLabel.gameObject.SetActive(curLevel < maxLevel);
        UpdateInfo(curLevel,maxLevel);

        //升级弹出界面的标识更新
        m_ListStudyItem.ApplyAllItem(item=>{
            item.UpdateFlag();
        });
    }
}
