using UnityEngine;

/// <summary>
/// Holds an icon and count label for a troop entry.
/// </summary>
public class MilitaryItem : MonoBehaviour {
	public UISprite icon;
	public UILabel count;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
