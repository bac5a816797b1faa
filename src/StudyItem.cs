/*
 * Shows one upgradeable entry with level text and a flag. UpdateFlag turns the flag on only when
 * the material needs for the next level are met. Init must run first, because it finds the flag
 * child.
 */
using UnityEngine;

public class StudyItem : MonoBehaviour
{	
	public UILabel lblCount;
	public UISprite texIcon;
	public GameObject selectedFrame;
    private GameObject flag;
	public void Init(int Id,string level,string icon,bool isSelect)
	{
		tid = Id;
		lblCount.text = level;
		selectedFrame.SetActive(isSelect);
		texIcon.spriteName = icon;
        flag = GameUtility.FindDeepChild(gameObject, "flag").gameObject; 
	}
	
	public void Selected(bool isSelect)
	{
		selectedFrame.SetActive(isSelect);
	}
	
    public int GetID()
    {
		return tid;
    }
    public void SetLevel(string level)
    {
		lblCount.text = level;
    }
    public void UpdateFlag()
    {
        flag.SetActive(false);
		int lev = PlayerPrefs.GetInt(tid.ToString(),1);
		int max=CsvDoubleKeyManager.Instance.GetDataByType<EffectProp>(tid).Count;
		if(lev>=max)
		{
			return;
		}
		var attribute = CsvDoubleKeyManager.Instance.GetData<EffectProp>(tid, lev);
		float values=0;
		var tempAttr = attribute.Des_Stuff.Split(';');
		// Des_Stuff holds id;amount pairs, and each shortfall is weighted by a ratio looked up at
		// id minus 50001. For example, need 5, have 3 and ratio 2 adds 4, which keeps the flag
		// hidden.
		for(int i=0; i<tempAttr.Length;i += 2)
        {
			int num=int.Parse(tempAttr[i+1]);
			int have=PlayerPrefs.GetInt(tempAttr[i],0);
			if(num>have)
			{
				float sub=(num-have)*StuffExchange.Instance().getFloat(int.Parse(tempAttr[i])-50001,"ratio");
				values+=sub;
			}
			
		}
		if(values<=0)
		{
			flag.SetActive(true);
		}
		
    }

	private int tid;
}
