/*
 * Switches the scene between day and night object sets behind the black-screen fade. A fade
 * request starts the fade and subscribes the matching Set...Now handler to OnFullFade. At full
 * black the handler swaps the active sets and unsubscribes itself, so each request swaps once.
 * Requests for the state already shown are ignored, and the Sleep parameter's state 3 callback
 * requests night.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum DayState
{
    Day,Night
}

public class DayNightController : MonoBehaviour
{
    public DayState state = DayState.Day;

    public GameObject[] dayObjects, nightObjects;

    [ContextMenu("SetDay")]
    public void SetDayOnFade()
    {
        if (state != DayState.Day)
        {
            // The handler is added after StartShow. OnFullFade fires only when the fade-in tween
            // completes in a later frame, so the subscription is in place by then.
            MainController.instance.menuController.blackScreen.StartShow();
            MainController.instance.menuController.blackScreen.OnFullFade += SetDayNow;
        }
    }

    public void SetDayNow()
    {
        state = DayState.Day;

        SetActiveDayObjects(true);
        SetActiveNightObjects(false);

        MainController.instance.menuController.blackScreen.OnFullFade -= SetDayNow;
    }

    [ContextMenu("SetNight")]
    public void SetNightOnFade()
    {
        if (state != DayState.Night)
        {
            MainController.instance.menuController.blackScreen.StartShow();
            MainController.instance.menuController.blackScreen.OnFullFade += SetNightNow;
        }
    }

    public void SetNightNow()
    {
        state = DayState.Night;

        SetActiveDayObjects(false);
        SetActiveNightObjects(true);

        MainController.instance.menuController.blackScreen.OnFullFade -= SetNightNow;
    }

    public void Init()
    {
        // Index 3 follows statesData order; OnDestroy removes the same handler.
        PlayerData.instance.parameters.First(x => x.type == ParamType.Sleep).OnStates[3] += SetNightOnFade;
    }

    void OnDestroy()
    {
        PlayerData.instance.parameters.First(x => x.type == ParamType.Sleep).OnStates[3] -= SetNightOnFade;
    }

    private void SetActiveDayObjects(bool value)
    {
        SetActiveObject(value,dayObjects);        
    }

    private void SetActiveNightObjects(bool value)
    {
        SetActiveObject(value, nightObjects);
    }

    private void SetActiveObject(bool value,GameObject[] objects)
    {
        for(int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(value);
        }
    }
}
