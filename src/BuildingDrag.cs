/*
 * Turns NGUI drag events on a building into editor events. Drag start reports the pointer's world
 * position, each drag reports the world-space offset since the start, and drag end reports
 * completion. Ctrl with a left click reports a delete at the clicked point.
 */
using UnityEngine;

public class BuildingDrag : MonoBehaviour {

	Vector3 screenPos;
	Vector2 touchOffset;
	bool isIPhone;

	void Start()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			isIPhone = true;
		else
			isIPhone = false;
	}

	void OnDrag(Vector2 delta)
	{
		touchOffset += delta;
		screenPos = touchOffset;

		screenPos.z = -Camera.main.transform.position.z;
		// Subtracting the screen origin's world point turns the accumulated pixel offset into a
		// world displacement.
		Vector3 relativePos = Camera.main.ScreenToWorldPoint(screenPos) - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z));

		NotifyManager.RaiseEvent(EditorEvents.EditDragBuiding, new object[] { relativePos , delta});
	}

	
	void OnDragStart()
	{
		if(isIPhone)
			screenPos = Input.GetTouch(0).position;
		else
			screenPos = Input.mousePosition;
		screenPos.z = -Camera.main.transform.position.z;
		touchOffset.x = 0;
		touchOffset.y = 0;
		Vector3 selectPos = Camera.main.ScreenToWorldPoint(screenPos);
		NotifyManager.RaiseEvent(EditorEvents.EditSelectBuiding, new object[] { selectPos });
	}

	void OnDragEnd()
	{
		NotifyManager.RaiseEvent(EditorEvents.EditDragEnd, new object[0] );
	}

	void Update()
	{
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButtonDown(0))
		{
			screenPos = Input.mousePosition;
			screenPos.z = -Camera.main.transform.position.z;
			screenPos = Camera.main.ScreenToWorldPoint(screenPos);
			NotifyManager.RaiseEvent(EditorEvents.EditDeleteBuiding, new object[] { screenPos });
		}
	}
}
