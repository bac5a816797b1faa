/*
 * Counts a label from its shown value to a new one over timeMax seconds.
 */
using UnityEngine;

public class UpdateNum : MonoBehaviour {
	public UILabel crtCount;

	private int desCount;
	private int beginCount;
	private int curCount;
	public float timeMax;
	private float endTime;
	private bool lerp = false;

	public void Init(int count)
	{
		crtCount.text = count.ToString();
		curCount = count;
		lerp = false;
	}

	public void SetCount(int count)
	{
		desCount = count;
		beginCount = curCount;
		endTime = Time.time + timeMax;
		lerp = true;
	}
	
	void Update () 
	{
		if(lerp == true)
		{
			// For example, with timeMax 2, going from 0 to 100, 0.5 s in: t is 0.25, showing 25.
			curCount = (int)Mathf.Lerp(beginCount, desCount, 1- (endTime - Time.time)/timeMax);
			crtCount.text = curCount.ToString();
			if(Time.time > endTime)
			{
				lerp = false;
			}
		}
	}
}
