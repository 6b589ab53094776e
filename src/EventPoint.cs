/*
 * A trigger marker for a route endpoint. Collider enter and exit invoke callbacks assigned by
 * other components, and way lists the waypoints leading to it.
 */
using System;
using UnityEngine;
public enum EventPoinType
{
    None,
    Toilet, 
    Sleep
}
public class EventPoint : MonoBehaviour
{
    public EventPoinType type = EventPoinType.Toilet;
    public Transform transform = null;
    public Transform[] way = null;
    public Action OnTrigger;
    public Action OnExitTrigger;

    void Awake()
    {
        transform = GetComponent<Transform>();
    }

    public void OnTriggerEnter(Collider Other)
    {
        if (OnTrigger != null)
        {
            OnTrigger();
            // After firing, the character's OnEventPointEnter is removed so its fade runs once per
            // move; other subscribers stay.
            OnTrigger -= MainController.instance.characterControl.OnEventPointEnter;
        }
    }

    public void OnTriggerExit(Collider Other)
    {
        if (OnExitTrigger != null)
            OnExitTrigger();
    }
}
