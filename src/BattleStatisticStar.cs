/*
 * Shows the first count of the three star objects and hides the rest; count 0 hides all three, and
 * 3 or more shows all three.
 */
using UnityEngine;

public class BattleStatisticStar : MonoBehaviour 
{
    public GameObject[] winStars;

    public void SetCount(int count)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (i < count)
            {
                winStars[i].SetActive(true);
            }
            else
            {
                winStars[i].SetActive(false);
            }
        }
    }
}
