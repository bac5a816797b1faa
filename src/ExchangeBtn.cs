/*
 * Trades a stored material for gold. Init fills the icon and the required-count label, and keeps
 * the gold amount and the material's PlayerPrefs key. OnClick reads those back and either shows a
 * shortage box or moves the count into gold. The required amount is kept only in the label text,
 * so Init must run before any click.
 */
using Core;
using Core.MVC;
using UnityEngine;

    public class ExchangeBtn : MonoBehaviour
    {
        public UISprite _icon;

        public UILabel _itemCount;

        private int goldNum;

        private string _key;

        public ExchangeBtn()
        {
        }

        public void Init(string needCount,int num,string stuffKey)
        {
            goldNum = num;
            _icon.spriteName = StuffExchange.Instance().get(int.Parse(stuffKey) - 50001 ,"icon");
            _itemCount.text = needCount;
            // stuffKey, the PlayerPrefs key of the material, also picks its icon and must parse as an int.
            _key = stuffKey;
        }

        public void OnClick()
        {
            int nowCount = PlayerPrefs.GetInt(_key, 0);
            // The label text is parsed again here, so it must hold a plain integer; holding
            // exactly the required count is enough to exchange.
            if (int.Parse(_itemCount.text) > nowCount)
            {
                UIManager.GetInstance().ShowMessageBox(string.Format("可兑换金币:{0},需要消耗材料:{1}", goldNum, int.Parse(_itemCount.text)) + "\n[ff0000]材料不足","取消" ,delegate (GameObject go){
                    UIManager.GetInstance().CloseMessageBox();
                });
            }
            else
            {
                // 消耗材料
                nowCount -= int.Parse(_itemCount.text);
                PlayerPrefs.SetInt(_key,nowCount);
                // 兑换金币
                int gold = PlayerPrefs.GetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), 0);
                gold += goldNum;
                PlayerPrefs.SetInt(((int)PlayerPrefsKeys.MONEY_KEY).ToString(), gold);
                NotifyManager.RaiseEvent(EventTypes.GoldUpdate);
            }
        }
        public void UpdateBtnState()
        {
        }
    }
