/*
 * Drives the pet character. It activates one skin and maps Happiness state changes to stand, sit
 * or lay poses. Each frame it either steers the NavMeshAgent along a scripted way of waypoints,
 * roams randomly around freePoint, or halts. The MoveTo methods start scripted routes by setting
 * way and transitionTarget, and EventPoint triggers call back into it. On routes that need it,
 * Update finally rotates the character back to its initial facing and clears transitionTarget. It
 * also keeps the bad-mood audio and a periodic random bad-state animation in line with
 * PlayerData's parameters.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class CharacterControl : MonoBehaviour
{
    public GameObject[] skinGOs = null;
    public Animator animator = null;

    /// <summary>
    /// Callbacks of the Happiness parameter, indexed in PlayerData statesData order. Init hooks
    /// indexes 0 and 1 to stand, 2 to sit and 3 to lay, and OnDestroy unhooks them.
    /// </summary>
    private Action[] OnStates;
    private ItemPlace[] itemPlaces = null;

    private bool isStay = false;
    private bool isSit = false;
    private bool isLay = false;

    /// <summary>
    /// Animator bool parameter names; SetBool needs them to match the controller's names exactly.
    /// </summary>
    private string sitBoolValueName = "isSeet";
    private string standBoolValueName = "isStay";
    private string layBoolValueName = "isLay";

    /// <summary>
    /// Hides the inherited Component.transform with a reference cached in Awake; this class reads
    /// the field.
    /// </summary>
    private Transform transform = null;

    public bool isDogOnStartPlace = true;
    public EventPoint[] points = null;
    public Transform transitionTarget = null;

    [Tooltip("Using as center of walking space")]
    public Transform freePoint = null;
    [Tooltip("Link to the text bubble for popups of horse")]
    public PopUp3DMessage horseThink = null;

    public bool isCanWalk = true;
    public bool isWalking = false;
    public NavMeshAgent agent;
    public float walkingPointRange = 10f;

    /// <summary>
    /// The current route: curWayId indexes it, and transitionTarget holds the waypoint being
    /// approached.
    /// </summary>
    public Transform[] way = null;
    /// <summary>
    /// The forward direction captured in Awake; the closing rotation on start-point routes turns
    /// back to it.
    /// </summary>
    private Vector3 startRotation;
    private Quaternion rotationBeforSetStart;
    /// <summary>
    /// The number of frames the closing rotation takes. OnStartPointEnter sets it to twice the
    /// angle in degrees, so a character 90° off gets 180 frames.
    /// </summary>
    public int maxRotateTicks = 500;
    public Transform tiers;

    /// <summary>
    /// True during courtship, first start or sleep. While it holds, Update halts the agent and no
    /// bad-state animation is triggered.
    /// </summary>
    public bool InSomeSpecialProcess { get { if (MainController.instance.courtshipController.inProcess || PlayerData.instance.isFirstStart || PlayerData.instance.isSleep) { return true; } else { return false; } } }

    private bool isStartPointReach = false;
    private bool isNeedStartRotation = false;
    private int curWayId = 0;
    private int rotateTicks = 0;

    [Tooltip("Set how long we will wait to next animation of random bad state")]
    public float badStateThrowDelay = 5f;
    
    /// <summary>
    /// Requires selectSkinId to be a valid index into skinGOs. Only that skin stays active, and its
    /// Animator and ItemPlaces become the targets of later pose and item calls. The Happiness hooks
    /// require at least four states.
    /// </summary>
    public void Init(int selectSkinId)
    {
        for (int i = 0; i < skinGOs.Length; i++)
            skinGOs[i].SetActive(false);

        skinGOs[selectSkinId].SetActive(true);
        animator = skinGOs[selectSkinId].GetComponentInChildren<Animator>();
        itemPlaces = skinGOs[selectSkinId].GetComponentsInChildren<ItemPlace>();
        SetStandAnimation();
        OnStates = PlayerData.instance.parameters.First(x => x.type == ParamType.Happiness).OnStates;
        OnStates[0] += SetStandAnimation;
        OnStates[1] += SetStandAnimation;
        OnStates[2] += SetSitAnimation;
        OnStates[3] += SetLayAnimation;
        // After every courtship ends, Cleanness is set to its maximum.
        MainController.instance.courtshipController.OnEndCourtship += () => { PlayerData.instance.SetMaxParameterValue(ParamType.Cleanness); };
        // Starts the endless bad-state loop, then applies the current mood and bad-mood audio at
        // once.
        StartCoroutine(cr_CheckBadStates());
        CheckBadMood();
    }

    private IEnumerator cr_CheckBadStates()
    {
        // A single WaitForSeconds is reused, so changing badStateThrowDelay after Init does not
        // alter the interval.
        var wfs = new WaitForSeconds(badStateThrowDelay);
        while (true) {
            yield return wfs;
            if (InSomeSpecialProcess)
                continue;

            // Candidates are Bad parameters that have an animation name. One is chosen uniformly,
            // so with Hunger and Sleep both bad, each has a 1 in 2 chance.
            var tmpBadParams = PlayerData.instance.parameters.Where(x => { return x != null && x.curState == ParameterValueState.Bad && x.animationBadStateName != string.Empty; }).ToList();
            if (tmpBadParams.Count == 0)
                continue;

            var r = UnityEngine.Random.Range(0, tmpBadParams.Count);
            SetBadStateAnimation(tmpBadParams[r].animationBadStateName);
            OnBadStateByID(tmpBadParams[r].type);
        }
    }

    public void SetBadStateAnimation(string name)
    {
        if (InSomeSpecialProcess)
            return;

        // Skipped while a scripted transition or headshake is running, or when no name is given.
        // Otherwise the trigger fires and isCanWalk is cleared, which makes Update stop any random
        // walk.
        if (animator.GetBool("inTransition") || animator.GetBool("inHeadshake") || name == null)
            return;
        
        animator.SetTrigger(name);
        isCanWalk = false;
    }

    public void OnBadStateByID(ParamType type)
    {
        switch (type)
        {
            case ParamType.None:
                break;
            case ParamType.Happiness:
                
                break;
            case ParamType.Hunger:
               
                break;
            case ParamType.Toilet:
              
                break;
            case ParamType.Sleep:
              
                break;
            case ParamType.Cleanness:
               
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This method and the other pose setters look up the AudioManager and Animator when they are
    /// missing, and do nothing if the character has no Animator.
    /// </summary>
    public void SetSitAnimation()
    {
        if (!AudioManager.instance)
            AudioManager.instance = FindObjectOfType<AudioManager>();

        if (animator == null)
            animator = GetComponentInChildren<Animator>();

        if (animator)
        {
            SetPose(false, true, false);
        }
    }

    public void SetLayAnimation()
    {
        if (!AudioManager.instance)
            AudioManager.instance = FindObjectOfType<AudioManager>();

        if (animator == null)
            animator = GetComponentInChildren<Animator>();

        if (animator)
        {
            SetPose(false, false, true);
        }
    }

    /// <summary>
    /// Besides the stand pose, this fires cleanStart and refreshes the mood value and bad-mood
    /// audio.
    /// </summary>
    public void SetStandAnimation()
    {
        if (!AudioManager.instance)
            AudioManager.instance = FindObjectOfType<AudioManager>();

        if (animator == null)
            animator = GetComponentInChildren<Animator>();

        if (animator)
        {
            SetPose(true, false, false);
            animator.SetTrigger("cleanStart");
            CheckBadMood();
        }
    }

    /// <summary>
    /// Exactly one of stand, sit and lay holds; the animator gets all three.
    /// </summary>
    private void SetPose(bool stay, bool sit, bool lay)
    {
        isStay = stay;
        isSit = sit;
        isLay = lay;
        animator.SetBool(standBoolValueName, isStay);
        animator.SetBool(sitBoolValueName, isSit);
        animator.SetBool(layBoolValueName, isLay);
    }

    public void SetSaltoAnimation()
    {
        if (animator == null)
            animator = GetComponentInChildren<Animator>();

        if (animator)
        {
        }
    }
    
    /// <summary>
    /// Removes the bad-mood audio entry and unhooks the Happiness callbacks that Init added;
    /// OnStates is only assigned in Init.
    /// </summary>
    private void OnDestroy()
    {
        SetBadMoodAudio(false);
        OnStates[0] -= SetStandAnimation;
        OnStates[1] -= SetStandAnimation;
        OnStates[2] -= SetSitAnimation;
        OnStates[3] -= SetLayAnimation;
    }

    void Awake()
    {
        transform = GetComponent<Transform>();
        agent = GetComponent<NavMeshAgent>();
        // Captured before any movement, so it is the facing the character has where it was placed
        // in the scene.
        startRotation = transform.forward;
        // Leaving the start point trigger invokes DogNotOnStartPlace, which clears the flag.
        points[0].OnExitTrigger = DogNotOnStartPlace;
    }

    private void DogNotOnStartPlace()
    {
        isDogOnStartPlace = false;
    }

    [ContextMenu("MoveToStartPoint")]
    public void MoveToStartPoint()
    {
        curWayId = 0;
        way = points[0].way;
        transitionTarget = way[curWayId];
        points[0].OnTrigger = OnStartPointEnter;
        isStartPointReach = false;
        isNeedStartRotation = true;
        rotateTicks = 0;
    }

    /// <summary>
    /// Marks arrival, so Update now slerps from this rotation toward startRotation over
    /// maxRotateTicks frames.
    /// </summary>
    private void OnStartPointEnter()
    {
        isStartPointReach = true;
        isDogOnStartPlace = true;
        maxRotateTicks = (int)(Vector3.Angle(transform.forward, startRotation) * 2);
        rotationBeforSetStart = transform.rotation;
    }

    [ContextMenu("MoveToLeftPoint")]
    public void MoveToLeftPoint()
    {
        curWayId = 0;
        way = points[1].way;
        transitionTarget = way[curWayId];
        points[1].OnTrigger += OnEventPointEnter;
        points[2].OnTrigger = null;
        isStartPointReach = false;
        isNeedStartRotation = false;
    }

    [ContextMenu("MoveToRightPoint")]
    public void MoveToRightPoint()
    {
        curWayId = 0;
        way = points[2].way;
        transitionTarget = way[curWayId];
        points[2].OnTrigger += OnEventPointEnter;
        points[1].OnTrigger = null;
        isStartPointReach = false;
        isNeedStartRotation = false;
    }

    [ContextMenu("MoveToForwardPoint")]
    public void MoveToForwardPoint()
    {
        curWayId = 0;
        way = points[3].way;
        transitionTarget = way[curWayId];
        points[3].OnTrigger += OnEventPointEnter;
        isStartPointReach = false;
        isNeedStartRotation = false;
    }

    [ContextMenu("MoveToToiletPoint")]
    public void MoveToToiletPoint()
    {
        curWayId = 0;
        way = points[4].way;
        transitionTarget = way[curWayId];
        isStartPointReach = false;
        isNeedStartRotation = false;
    }

    [ContextMenu("MoveFromToiletPoint")]
    public void MoveFromToiletPoint()
    {
        curWayId = 0;
        way = points[4].way;
        // Builds the toilet route reversed plus the first waypoint of the start route, so a way A,
        // B, C becomes C, B, A, S0.
        var newWay = new Transform[way.Length + 1];
        for (int i = 0; i < newWay.Length; i++)
        {
            if(i < way.Length)
                newWay[i] = way[way.Length - 1 - i];
            else
                newWay[i] = points[0].way[0];
        }
        // On arrival at the start point, OnStartPointEnter starts the closing rotation.
        points[0].OnTrigger += OnStartPointEnter;
        way = newWay;
        transitionTarget = way[curWayId];
        isStartPointReach = false;
        isNeedStartRotation = true;
        rotateTicks = 0;
    }

    [ContextMenu("MoveToSleepPoint")]
    public void MoveToSleepPoint()
    {
        curWayId = 0;
        way = points[5].way;
        transitionTarget = way[curWayId];
        isStartPointReach = false;
        isNeedStartRotation = false;
    }

    void Update()
    {
        // Halts the agent on every frame of a special process, pausing both scripted and random
        // movement.
        if (InSomeSpecialProcess)
        {
            agent.Stop();
            agent.velocity = Vector3.zero;
            isCanWalk = isWalking = false;
            return;
        }

        // On the first frame of a scripted route, the transition trigger fires once, guarded by
        // inTransition, walking stops and the courtship button is disabled.
        if (transitionTarget)
        {
            if (!animator.GetBool("inTransition"))
            {
                isCanWalk = isWalking = false;
                animator.SetTrigger("transitionEnter");
                animator.SetBool("inTransition", true);
                MainController.instance.courtshipController.courtshipStartButton.interactable = false;
            }
            if (agent.isActiveAndEnabled && agent.isOnNavMesh)
            {
                agent.SetDestination(transitionTarget.position);
                agent.Resume();
            }
            // When a waypoint is reached, the index advances. Past the last index,
            // transitionTarget stays on the final waypoint.
            if (agent.remainingDistance <= agent.stoppingDistance) {
                curWayId++;
                if (way.Length > curWayId)
                    transitionTarget = way[curWayId];
            }
            // Slerp uses t = rotateTicks / maxRotateTicks. Once the ticks exceed the maximum, the
            // animator leaves the transition, transitionTarget is cleared and the courtship button
            // is re-enabled.
            if (isNeedStartRotation && isStartPointReach)
            {
                rotateTicks++;
                var dir = startRotation;
                var newRotation = Quaternion.LookRotation(dir);
                transform.rotation = Quaternion.Slerp(rotationBeforSetStart, newRotation, (float)rotateTicks / maxRotateTicks);
                if(rotateTicks > maxRotateTicks)
                {
                    Debug.Log("Set transition exit and bool");
                    animator.SetBool("inTransition", false);
                    animator.SetTrigger("transitionExit");
                    transitionTarget = null;
                    MainController.instance.courtshipController.courtshipStartButton.interactable = true;
                }
            }
        }
        else if (isCanWalk)
        {
            // Picks a new random point when not yet walking or when the current point is reached.
            if (!isWalking || agent.remainingDistance <= agent.stoppingDistance)
            {
                agent.SetDestination(RandomWalkPoint(freePoint.position, walkingPointRange));
                agent.Resume();
                isWalking = true;
            }
        }
        else if (!isCanWalk && isWalking)
        {
            // Walking was disallowed mid-walk, so the path is cleared and the agent stopped.
            // Setting isWalking false keeps this from repeating each frame.
            agent.ResetPath();
            isWalking = false;
            agent.Stop();
            agent.velocity = Vector3.zero;
        }
        
        // The tears object is shown only while animator layer 0 is in the Cry state; the
        // activeSelf checks avoid a SetActive call every frame.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Cry") && !tiers.gameObject.activeSelf)
            tiers.gameObject.SetActive(true);
        else if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Cry") && tiers.gameObject.activeSelf)
            tiers.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws random points in a sphere of the given range around center until one lies within 1
    /// unit of the NavMesh, then returns the snapped position. It does not return before a sample
    /// succeeds.
    /// </summary>
    Vector3 RandomWalkPoint(Vector3 center, float range)
    {
        Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range; //random point in a sphere 
        Debug.DrawRay(randomPoint, Vector3.up, Color.blue, 1.0f);
        NavMeshHit hit; //the point on the NavMesh closest to the randomPoint
        while (!NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
        {
            randomPoint = center + UnityEngine.Random.insideUnitSphere * range; //random point in a sphere 
            Debug.DrawRay(randomPoint, Vector3.up, Color.blue, 1.0f);
        }
        return hit.position;
    }

    public void OnEventPointEnter()
    {
        MainController.instance.menuController.blackScreen.StartShow();
    }

    /// <summary>
    /// Steps selectedSkinId by value with wraparound: with 3 skins, 2 + 1 gives 0 and 0 − 1 gives
    /// 2. It then swaps the active skin, Animator and ItemPlaces as Init does and returns to the
    /// stand pose.
    /// </summary>
    public void MoveSkin(int value)
    {
        PlayerData.instance.selectedSkinId += value;

        if (PlayerData.instance.selectedSkinId >= skinGOs.Length)
            PlayerData.instance.selectedSkinId = 0;
        else if (PlayerData.instance.selectedSkinId < 0)
            PlayerData.instance.selectedSkinId = skinGOs.Length - 1;

        for (int i = 0; i < skinGOs.Length; i++)
            skinGOs[i].SetActive(false);
        
        skinGOs[PlayerData.instance.selectedSkinId].SetActive(true);
        itemPlaces = skinGOs[PlayerData.instance.selectedSkinId].GetComponentsInChildren<ItemPlace>();
        animator = skinGOs[PlayerData.instance.selectedSkinId].GetComponentInChildren<Animator>();
        SetStandAnimation();
    }

    private void Start()
    {
        SpawnShopItems();
    }

    [ContextMenu("SpawnShopItems")]
    public void SpawnShopItems()
    {
        GameObject newItem;
        Transform newItemTransform;

        for (int i = 0; i < itemPlaces.Length; i++)
        {
            if (itemPlaces[i].spawnedItemGO != null)
                Destroy(itemPlaces[i].spawnedItemGO);

            for (int j = 0; j < PlayerData.instance.shopItems.Length; j++)
                if (PlayerData.instance.shopItems[j].type == itemPlaces[i].type && PlayerData.instance.shopItems[j].isUse)
                {
                    newItem = Instantiate(PlayerData.instance.shopItems[j].prefab);
                    newItemTransform = newItem.transform;

                    switch (itemPlaces[i].type)
                    {
                        case ShopItemType.Hat:
                            // Hats are scaled 2.5x and spines 2x before parenting; hats also get a
                            // −165° X tilt after it.
                            newItemTransform.localScale *= 2.5f;
                            break;
                        case ShopItemType.Spine:
                            newItemTransform.localScale *= 2f;
                            break;
                        default:
                            break;
                    }

                    newItemTransform.SetParent(itemPlaces[i].transform);
                    newItemTransform.localPosition = Vector3.zero;

                    switch (itemPlaces[i].type)
                    {
                        case ShopItemType.Hat:
                            newItemTransform.localEulerAngles = new Vector3(-165, 0, 0);
                            break;
                        default:
                            newItemTransform.localEulerAngles = new Vector3(0, 0, 0);
                            break;
                    }

                    itemPlaces[i].spawnedItemGO = newItem;
                }
        }
    }

    /// <summary>
    /// The value added to or removed from audio source 2's distances list to switch the bad-mood
    /// sound; the Contains check keeps it from being added twice.
    /// </summary>
    private float badMoodDistance = 1f;
    private bool isCanBadMoodSound = true;

    /// <summary>
    /// Sleep passes false here; CheckBadMood then reapplies the audio state at once.
    /// </summary>
    public void SetBadMoodPossible(bool value)
    {
        isCanBadMoodSound = value;
        CheckBadMood();
    }

    public void SetBadMoodAudio(bool value)
    {
        if (!value)
            AudioManager.instance.vehicleAuidoSources[2].distances.Remove(badMoodDistance);
        else if (!AudioManager.instance.vehicleAuidoSources[2].distances.Contains(badMoodDistance))
            AudioManager.instance.vehicleAuidoSources[2].distances.Add(badMoodDistance);
    }

    /// <summary>
    /// Sends Happiness curValue to the animator's mood float. Bad-mood audio is on only when some
    /// parameter is Bad, the player is not asleep and bad-mood sound is allowed.
    /// </summary>
    public void CheckBadMood()
    {
        animator.SetFloat("mood", PlayerData.instance.parameters.First(x => x.type == ParamType.Happiness).curValue);
        bool isAnyParameterBad = false;
        for (int i = 0; i < PlayerData.instance.parameters.Length; i++)
        {
            if (PlayerData.instance.parameters[i].curState == ParameterValueState.Bad)
            {
                isAnyParameterBad = true;
                break;
            }
        }

        if (isAnyParameterBad && !PlayerData.instance.isSleep && isCanBadMoodSound)
            SetBadMoodAudio(true);
        else
            SetBadMoodAudio(false);
    }
}
