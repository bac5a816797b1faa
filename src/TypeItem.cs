/*
 * Unity component that keeps an integer id and toggles a selection marker object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeItem : MonoBehaviour {
    public GameObject selectObj;
    /// <summary>
    /// Stays 0 until Init is called; GetId returns it unchanged.
    /// </summary>
    int id;

    public void Init(int ID) {
        id = ID;
    }

    public void SetSelect(bool isSelect) {
        selectObj.SetActive(isSelect);
    }

    public int GetId() {
        return id;
    }


}
