/*
 * A clickable zone that sends the character to the toilet or sleep point of its type. While the
 * character is there, addedParamType rises by 1 per delay until it is full or the zone is clicked
 * again. Start hooks the point's enter and exit callbacks. Entering starts the fill coroutine,
 * applies toilet costs or begins sleep and night, and shows extra objects. GetOut reverses this:
 * it routes the character back, removes the toilet sound or stops snoring and ends sleep, and
 * hides the objects.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
public class EventZone : MonoBehaviour
{
    [HideInInspector]
    public Collider collider;
    public EventPoinType pointType = EventPoinType.Toilet;
    public ParamType addedParamType;
    public bool isInZone = false;
    
    public GameObject[] activateOnEnterObjects;

    public float delay = 0.065f;
    private WaitForSeconds time;

    private void Start()
    {
        collider = GetComponent<Collider>();
        // Requires a point of pointType in characterControl.points, since First throws when none
        // matches.
        MainController.instance.characterControl.points.First(x => x.type == pointType).OnTrigger += SetIsInZoneTrue;
        MainController.instance.characterControl.points.First(x => x.type == pointType).OnExitTrigger += SetIsInZoneFalse;
    }

    public void OnMouseDown()
    {
        // A click starts a visit only when the character is at its start place and it is not the
        // first start; a click during a stay always leaves.
        if (MainController.instance.characterControl.isDogOnStartPlace && !PlayerData.instance.isFirstStart)
        {
            if (!isInZone)
            {
                // When addedParamType is already Perfect, the character plays Refuse instead of
                // walking there.
                if (PlayerData.instance.parameters.First(x => { return x.type == addedParamType; }).curState == ParameterValueState.Perfect)
                    MainController.instance.characterControl.animator.SetTrigger("Refuse");
                else
                    switch (pointType)
                    {
                        case EventPoinType.Toilet:
                            MainController.instance.characterControl.MoveToToiletPoint();
                            break;
                        case EventPoinType.Sleep:
                            MainController.instance.characterControl.MoveToSleepPoint();
                            break;
                        default:
                            break;
                    }
            }
            else if (isInZone)
            {
                Debug.Log("OnMouseDown of " + this.name + " event zone - go out.");
                GetOut();
            }
        }
        else
        {
            // Away from the start place, a click can still end a stay in progress.
            if (isInZone)
            {
                Debug.Log("OnMouseDown of " + this.name + " event zone - go out. - 2-nd way");
                GetOut();
            }
        }
    }

    private void SetIsInZoneTrue()
    {
        isInZone = true;
        StartCoroutine(GetZone());

        switch (pointType)
        {
            case EventPoinType.Toilet:
                // A toilet visit lowers hunger, happiness and cleanness by PlayerData's amounts
                // and grants the toilet reward.
                PlayerData.instance.AddParameterValue(ParamType.Hunger, -PlayerData.instance.onToiletHungerDecrement);
                PlayerData.instance.AddParameterValue(ParamType.Happiness, -PlayerData.instance.onToiletHappinesDecrement);
                PlayerData.instance.AddParameterValue(ParamType.Cleanness, -PlayerData.instance.onToiletCleanDecrement);
                PlayerData.instance.AddRewardForToilet();
                break;
            case EventPoinType.Sleep:
                // Setting isSleep makes InSomeSpecialProcess true, so the character halts.
                // Bad-mood sound is silenced, the animator leaves its transition and the scene
                // fades to night.
                PlayerData.instance.isSleep = true;
                MainController.instance.characterControl.SetBadMoodPossible(false);
                MainController.instance.characterControl.animator.SetTrigger("cleanStart");
                MainController.instance.characterControl.animator.SetBool("inTransition", false);
                Debug.Log("Start sleep");
                MainController.instance.dayNightController.SetNightOnFade();
                break;
            default:
                break;
        }

        SetActiveOnEnterObjects(true);
    }

    private void SetIsInZoneFalse()
    {
        isInZone = false;
    }

    private IEnumerator GetZone()
    {
        AudioAtZone();
        time = new WaitForSeconds(delay);

        // Adds 1 per delay seconds; with 0.065 s, filling 100 points takes about 6.5 seconds.
        // Leaves automatically at the maximum; stops once GetOut has cleared isInZone.
        while (isInZone)
        {
            yield return time;
            // Rechecked after the wait, so a GetOut during it adds no further point.
            if (!isInZone)
                break;
            PlayerData.instance.AddParameterValue(addedParamType, +1);

            if (PlayerData.instance.CheckParameterValueIsMax(addedParamType))
            {
                GetOut();
                break;
            }
        }

    }

    /// <summary>
    /// The value added to audio source 1's distances list during a toilet stay and removed in
    /// GetOut.
    /// </summary>
    private float toiletDistance = 1f;

    private void AudioAtZone()
    {
        switch (addedParamType)
        {
            case ParamType.Toilet:
                AudioManager.instance.vehicleAuidoSources[1].distances.Add(toiletDistance);
                break;
            case ParamType.Sleep:
                // The handle is kept so GetOut can stop the snoring.
                snoreCoroutine = StartCoroutine(SnoreCoroutine());
                break;
            default:
                break;
        }
    }

    private float minSnoreTime = 2f;
    private float maxSnoreTime = 6f;
    private Coroutine snoreCoroutine = null;

    private void GetOut()
    {
        // Cleared first, so the GetZone loop stops at its next check.
        isInZone = false;
        switch (pointType)
        {
            case EventPoinType.Toilet:
                MainController.instance.characterControl.MoveFromToiletPoint();
                AudioManager.instance.vehicleAuidoSources[1].distances.Remove(toiletDistance);
                break;
            case EventPoinType.Sleep:
                // Leaving sleep returns the character to the start point with its closing
                // rotation, fades back to day and allows bad-mood sound again.
                MainController.instance.characterControl.MoveToStartPoint();
                MainController.instance.dayNightController.SetDayOnFade();
                PlayerData.instance.isSleep = false;
                MainController.instance.characterControl.SetBadMoodPossible(true);
                StopCoroutine(snoreCoroutine);
                break;
            default:
                break;
        }
        SetActiveOnEnterObjects(false);
    }

    public void SetActiveOnEnterObjects(bool value)
    {
        for(int i = 0; i < activateOnEnterObjects.Length; i++)
        {
            activateOnEnterObjects[i].SetActive(value);
        }
    }

    private IEnumerator SnoreCoroutine ()
    {
        // Plays a snore after a random wait of 2 to 6 s, repeating while this component is
        // enabled.
        while (enabled)
        {
            yield return new WaitForSeconds (UnityEngine.Random.Range (minSnoreTime, maxSnoreTime));
            AudioManager.instance.PlaySnoreSound ();
        }
    }
}
