using Core;
using UnityEngine;

    public class UpgradeItem : AttackSelect
    {
        public UISprite _StuffUI;
        public GameObject moneyTip;
     

        private int MilitaryId;


        public UpgradeItem()
        {
        }

        public void Init(int MilitaryId, int num, string name, bool locked, int lv,int stuffId)
        {
            // Passes the unit id to the base; the field stores the stuffId despite its name.
            base.Init(MilitaryId, num, name, locked, lv , 0);
            this.MilitaryId = stuffId;

        }

        public void UpdateIcon()
        {

            _StuffUI.spriteName = StuffExchange.Instance().get(MilitaryId - 50001, "attackIcon");

            var maxLv = CsvDoubleKeyManager.Instance.GetDataByType<TemplateMilitary>(GetId()).Count;
            var nowLevel = PlayerPrefs.GetInt(GetId() + "level", 1);
            // Checks the next-level cost, capped at max level; at max level the tip stays hidden.
            ++nowLevel;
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
            
            if (PlayerPrefs.GetInt(GetId() + "level", 1) < maxLv && LevelManager.Instance.GetNormalAcLevel() + 1 >= triggerLevel)
            {
                var nowStuffCount = PlayerPrefs.GetInt(50001.ToString(), 0);
                var nowAccount = PlayerPrefs.GetInt(stuffId.ToString(), 0);
                // Tip shows only when both currency (key 50001) and the unit material cover the
                // next level.
                moneyTip.SetActive(nowStuffCount >= LuoCaoNeed && !(nowAccount < countNeed));
            }
        }
    }
