/*
 * Adds a PointerDown entry to the cell's EventTrigger, creating the trigger if it is missing, so
 * that pressing the cell forwards the cell itself to m_msgReceiver.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A touch on this cell sends "onButtonClick" with the cell to m_msgReceiver.
/// </summary>
public class TableViewCellClickScript : MonoBehaviour {
	public GameObject m_msgReceiver;

	void Start () {
		EventTrigger trigger = gameObject.GetComponent<EventTrigger> ();
		if (trigger == null) {
			trigger = gameObject.AddComponent<EventTrigger> ();
		}
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.PointerDown;
		entry.callback = new EventTrigger.TriggerEvent ();
		entry.callback.AddListener (new UnityEngine.Events.UnityAction<BaseEventData> (onCellDown));
		trigger.triggers.Add (entry);
	}

	void onCellDown (BaseEventData arg0) {
		if (m_msgReceiver) {
			// A cell whose receiver is not set ignores the press.
			m_msgReceiver.SendMessage ("onButtonClick", gameObject);
		}
	}
}
