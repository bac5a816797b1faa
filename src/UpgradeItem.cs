/*
 * Grid entry for one unit that shows a material icon, a lock, and a tip when the next upgrade is
 * affordable. Init keeps the material id, and UpdateIcon recomputes the state from PlayerPrefs and
 * the unit's rows.
 */
using Core;
using UnityEngine;

    public class UpgradeItem : AttackSelect
    {
        public UISprite _StuffUI;
        public GameObject moneyTip;
     

        private int iconStuffId;


        public UpgradeItem()
        {
        }

        public void Init(int MilitaryId, int num, string name, bool locked, int lv,int stuffId)
        {
            // Passes the unit id to the base and keeps the stuffId for the material icon.
            base.Init(MilitaryId, num, name, locked, lv , 0);
            this.iconStuffId = stuffId;

        }

        public void UpdateIcon()
        {

            _StuffUI.spriteName = StuffExchange.Instance().get(iconStuffId - 50001, "attackIcon");

            var maxLv = CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(GetId()).Count;
            var nowLevel = PlayerPrefs.GetInt(GetId() + "level", 1);
            ++nowLevel;
            // Reads the next level's row, clamped to the top, so a stored level of 3 out of 3
            // reads row 3 instead of a missing row 4.
            if (nowLevel > maxLv)
            {
                nowLevel = maxLv;
            }
            var data = CsvDoubleKeyManager.Instance.GetData<TemplateMilitary>(GetId(), nowLevel);
            var stuffId = data.stuffId;
            var countNeed = data.stuffNum;
            var LuoCaoNeed = data.luoCaoCnt;
            
            moneyTip.SetActive(false);
            var triggerLevel = data.unlockNeedLv;
            objlock.SetActive(( LevelManager.Instance.GetNormalAcLevel() + 1 < triggerLevel));
            
            // The tip shows only when the unit is below its top level and unlocked, and both
            // currency and material meet the next row's costs.
            if (PlayerPrefs.GetInt(GetId() + "level", 1) < maxLv && LevelManager.Instance.GetNormalAcLevel() + 1 >= triggerLevel)
            {
                var nowLuoCaoCount = PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0);
                var nowStuffCount = PlayerPrefs.GetInt(stuffId.ToString(), 0);
                moneyTip.SetActive(nowLuoCaoCount >= LuoCaoNeed && !(nowStuffCount < countNeed));
            }
        }
    }
