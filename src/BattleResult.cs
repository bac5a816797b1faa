/*
 * Shows the end-of-battle panel. InitOnAwake caches children by path and wires three buttons.
 * Result then either shows the defeat view and counts the failure, or, on victory, pays star and
 * win rewards, banks gold, fills the reward labels, deducts the stage's crystal cost and advances
 * the level. ShowReward and AniDiamondEnd later play the reward tweens, diamonds before the item
 * grid, because Result leaves those views hidden. Progress and currency are stored in PlayerPrefs
 * under numeric keys.
 */
using UnityEngine;
using Core.MVC;
using Core.Asset;

public class BattleResult : MonoBehaviour 
{
    private BattleStatisticStar winStars;
    private GameObject victory;
    private GameObject fail;
    private UILabel giftDiamond;
    private UIGrid giftItemGrid;
    private TweenScale ScaleDiamond;
    private TweenScale ScaleItems;
    private System.Collections.Generic.List<TweenScale> TweenScaleList;
    private UILabel goldLabel;
    private UILabel[] stuffLabels;
    private GameObject jiangli;
    private GameObject buttonOk;
    private GameObject buttonRevenue;
    private GameObject gameover;
    private GameObject levelDifficult;
    private GameObject huaban;
    private GameObject gameoverEffect;
    public GameObject itemPrefab;

    public void InitOnAwake()
    {
        winStars = GameUtility.FindDeepChild<BattleStatisticStar>(gameObject, "StarWin");
        victory = GameUtility.FindDeepChild(gameObject, "Victory").gameObject;
        fail = GameUtility.FindDeepChild(gameObject, "Fail").gameObject;
        giftDiamond = GameUtility.FindDeepChild<UILabel>(gameObject, "jiangli/diamondIcon/diamondText");
        giftItemGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "jiangli/ItemGrid");
        ScaleDiamond = GameUtility.FindDeepChild<TweenScale>(gameObject, "jiangli/diamondIcon");
        ScaleItems = giftItemGrid.GetComponent<TweenScale>();
        TweenScaleList = new System.Collections.Generic.List<TweenScale>();
        goldLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "goldIcon/text");
        // TweenScaleList collects the tweens of the gold icon and the three stuff icons, so
        // ShowReward can play them together.
        TweenScaleList.Add(goldLabel.transform.parent.GetComponent<TweenScale>());
        // There are exactly three stuff slots; the stuff loop in Result indexes them by reward
        // position.
        stuffLabels = new UILabel[3];
        stuffLabels[0] = GameUtility.FindDeepChild<UILabel>(gameObject, "stuff1Icon/text");
        stuffLabels[1] = GameUtility.FindDeepChild<UILabel>(gameObject, "stuff2Icon/text");
        stuffLabels[2] = GameUtility.FindDeepChild<UILabel>(gameObject, "stuff3Icon/text");
        TweenScaleList.Add(stuffLabels[0].transform.parent.GetComponent<TweenScale>());
        TweenScaleList.Add(stuffLabels[1].transform.parent.GetComponent<TweenScale>());
        TweenScaleList.Add(stuffLabels[2].transform.parent.GetComponent<TweenScale>());
        jiangli = GameUtility.FindDeepChild(gameObject, "jiangli").gameObject;
        huaban = GameUtility.FindDeepChild(gameObject, "jiangli/win_effect").gameObject;
        buttonOk = GameUtility.FindDeepChild(gameObject, "Fail/goButton").gameObject;
        buttonRevenue = GameUtility.FindDeepChild(gameObject, "Fail/vipButton").gameObject;
        gameover = GameUtility.FindDeepChild(gameObject, "GameOver").gameObject;
        gameover.SetActive(false);
        levelDifficult = GameUtility.FindDeepChild(gameObject, "GameOver/btnDifficult").gameObject;
        levelDifficult.SetActive(false);
        gameoverEffect = GameUtility.FindDeepChild(gameObject, "GameOver/Effect").gameObject;

        UIEventListener.Get(buttonOk).onClick = (go) =>
        {
            // Leaves the battle: tears down the battlefield model, releases the controller, cleans
            // the prefab cache, then starts the scene change.
            ModelBattlefield.Instance.DestorySelf();
            ManagerController.Instance.ReleaseCTR(BattlefieldContainer.FromTownContainer);
            AssetPrefabFactory.Instance.Clean();
            NotifyManager.RaiseEvent(EventTypes.ChangeSceneBegin, SceneNames.SceneLevel, "MilitaryUpgrade2");
        };

        UIEventListener.Get(buttonRevenue).onClick = (go) =>
        {
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_VipPanel, null);
        };

        UIEventListener.Get(levelDifficult).onClick = (go) =>
        {
            ManagerBattlefield.Instance.ReturnUILevel();
        };
    }

    /// <summary>
    /// Returns false on both the defeat and the victory path.
    /// </summary>
    public bool Result(int starCount)
    {
        gameObject.SetActive(true);
        int levelId = LevelManager.Instance.curLevel;
        int levelKey;
        // General mode keys progress by the level id, the other mode by 2000 + id; level 7 uses
        // "7" or "2007". The stored value is the best star count, or -1 if the level was never
        // won.
        if (UILevelWindow.IsGeneral())
        {
            levelKey = levelId;
        }
        else
        {
            levelKey = 2000 + levelId;
        }
        
        int historyStarCount = PlayerPrefs.GetInt(levelKey.ToString(), - 1);
        // Removes item rewards left from an earlier result.
        foreach (Transform child in giftItemGrid.transform)
        {
            Object.DestroyObject(child.gameObject);
        }

        gameoverEffect.SetActive(false);

        huaban.SetActive(false);

        gameover.SetActive(false);
      
        levelDifficult.SetActive(false);
        
        if(!ModelBattlefield.Instance.modelVictory.IsSuccess)
        {
            // Reported level numbers are 1-based. For curLevel 7, the failure counter key is
            // "LevelFail8".
            CallDeviceAPI.GetInStance().LevelFail((LevelManager.Instance.curLevel + 1).ToString(), "失败");
            string failKey = "LevelFail" + (LevelManager.Instance.curLevel + 1).ToString();
            PlayerPrefs.SetInt(failKey, PlayerPrefs.GetInt(failKey, 0) + 1);

            this.fail.SetActive(true);
            victory.SetActive(false);
            giftDiamond.text = string.Empty;
            winStars.SetCount(0);
            ManagerSound.Instance.PlaySound("Sound/battle/battle_lost", null);
            jiangli.SetActive(false);
            
                // The VIP button appears only for non-VIP players whose normal level is at least
                // 10.
                buttonRevenue.SetActive(PlayerPrefs.GetInt("VIP", 0) == 0 && LevelManager.Instance.GetNormalAcLevel() >= 10);
            buttonOk.SetActive(ConstantFun.CanUpgradeMilitary());

            return false;
        }

        CallDeviceAPI.GetInStance().LevelWin((LevelManager.Instance.curLevel + 1).ToString());
        jiangli.SetActive(true);

        ManagerSound.Instance.PlaySound("Sound/battle/battle_win", null);
        winStars.SetCount(starCount);
        this.fail.SetActive(false);
        huaban.SetActive(true);
        foreach(Transform info in huaban.transform)
        {
            info.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
        }
        victory.SetActive(true);
        

        // The first win of a level (history -1) also pays the win reward; every win pays the star
        // reward.
        if(historyStarCount == -1)
        {
            ModelBattlefield.Instance.modelVictory.GetStarReward(0, starCount);
            ModelBattlefield.Instance.modelVictory.GetWinReward();
        }
        else
        {
            ModelBattlefield.Instance.modelVictory.GetStarReward(0, starCount);
        }
        // The stored star count is only ever raised.
        if(starCount > historyStarCount)
        {
            PlayerPrefs.SetInt(levelKey.ToString(), starCount);
        }

        ScaleDiamond.gameObject.SetActive(false);
        giftDiamond.text = string.Format("+{0}",ModelBattlefield.Instance.modelVictory.victoryReward.reCoin);

        
        foreach (var item in ModelBattlefield.Instance.modelVictory.victoryReward.rewarDict)
        {
            AddItemReward(item.Key, item.Value);
        }

        ScaleItems.gameObject.SetActive(false);
        // Battle gold plus reward gold is both shown and added to the stored total. With 120 held,
        // a 30 reward and 500 stored, the label shows 150 and 650 is stored.
        int goldNum = ModelBattlefield.Instance.modelGold.curGoldNum;
        goldNum += ModelBattlefield.Instance.modelVictory.victoryReward.reGold;
        int goldKey = (int)InventoryID.IID_CostItem_Gold;
        int cacheGold = PlayerPrefs.GetInt(goldKey.ToString(), 0);
        cacheGold += goldNum;
        PlayerPrefs.SetInt(goldKey.ToString(), cacheGold);
        goldLabel.transform.parent.gameObject.SetActive(false);
        goldLabel.text = goldNum.ToString();

        NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
		
        // Keys are copied into a list so they can be indexed; each icon is looked up with key -
        // 50001.
        System.Collections.Generic.List<int> stuffKeys = new System.Collections.Generic.List<int>(ModelBattlefield.Instance.modelVictory.victoryReward.stuff.Keys);
        int stuffCount = ModelBattlefield.Instance.modelVictory.victoryReward.stuff.Count;
        for (int i = 0; i < stuffCount; i++)
        {
            stuffLabels[i].transform.parent.gameObject.SetActive(false);
            stuffLabels[i].text = ModelBattlefield.Instance.modelVictory.victoryReward.stuff[stuffKeys[i]].ToString();
            stuffLabels[i].transform.parent.GetComponent<UISprite>().spriteName = StuffExchange.Instance().get(stuffKeys[i]-50001,"icon");
        }
        // Unused stuff labels are set to "0" and hidden.
        for (int i = stuffCount; i < 3; i++)
        {
            stuffLabels[i].text = "0";
            stuffLabels[i].transform.parent.gameObject.SetActive(false);
        }

        TemplateCastleMap inTemplateCrystal = CsvManager.Instance.GetData<TemplateCastleMap>(ModelBattlefield.Instance.curStageId);
        int crystalKey = (int)InventoryID.IID_CostItem_Crystal;
        int deltaCrystal = PlayerPrefs.GetInt(crystalKey.ToString(), 0);
        // The current stage's crystal cost is subtracted from the stored crystals, with no lower
        // bound.
        deltaCrystal = deltaCrystal - inTemplateCrystal.nCrystal;
        PlayerPrefs.SetInt(crystalKey.ToString(), deltaCrystal);

        // PassLevel runs before the max-level check, so the check sees the level after passing.
        LevelManager.Instance.PassLevel();

        if (LevelManager.Instance.curLevel == LevelManager.Instance.GetMaxLevel())
        {
            gameoverEffect.SetActive(true);
            foreach (Transform item in gameoverEffect.transform)
            {
                item.gameObject.layer = LayerMask.NameToLayer(Layers.Military.ToString());
            }
            gameover.SetActive(true);
           levelDifficult.SetActive(UILevelWindow.IsGeneral());
        }

        return false;
    }

    void AddItemReward(int id, int num)
    {
        // 物品预制件贴图ID随着配置文件贴图ID变化而变化
        TemplateMissile missile = CsvManager.Instance.GetData<TemplateMissile>(id.ToString());
        // Rewards with no TemplateMissile row get no icon.
        if (missile == null)
        {
            return;
        }
        GameObject obj = NGUITools.AddChild(giftItemGrid.gameObject, itemPrefab);
        obj.SetActive(true);
        var item = obj.GetComponent<RewardItem>();
        item.Init(missile.aIcon, num);
    }

    public void ShowReward()
    {
        // The four icon tweens always play. The diamond tween plays when coins were won; otherwise
        // the item grid tweens in directly.
        TweenScaleList.ApplyAllItem(obj =>
        {
            obj.gameObject.SetActive(true);
            obj.ResetToBeginning();
            obj.PlayForward();
        });

        if (ModelBattlefield.Instance.modelVictory.victoryReward.reCoin > 0)
        {
            ScaleDiamond.ResetToBeginning();
            ScaleDiamond.transform.gameObject.SetActive(true);
            ScaleDiamond.PlayForward();
        }
        else if (ModelBattlefield.Instance.modelVictory.victoryReward.rewarDict.Count > 0)
        {
            ScaleItems.ResetToBeginning();
            giftItemGrid.transform.gameObject.SetActive(true);
            ScaleItems.PlayForward();
        }
        
    }

    public void AniDiamondEnd()
    {
        // Shows the item grid once the diamond tween ends, but only if there are item rewards.
        if (ModelBattlefield.Instance.modelVictory.victoryReward.rewarDict.Count > 0)
        {
            ScaleItems.ResetToBeginning();
            giftItemGrid.transform.gameObject.SetActive(true);
            ScaleItems.PlayForward();
        }
    }
}
