using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the object's drag events to a delegate; Get adds it to an object or finds it there.
/// </summary>
public class EventTriggerListener : EventTrigger
{
	public delegate void VoidDelegate(GameObject go, object data);
	public VoidDelegate onDrag;

	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if(listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public override void OnDrag(PointerEventData eventData)
	{
		if(onDrag != null)
		{
			onDrag(gameObject, eventData);
		}
	}
}
