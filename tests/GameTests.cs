/*
 * Each test plays the example's scene through command strings handed to Yard.Do and then checks
 * the shared singletons (PlayerData.instance, MainController.instance and its controllers) and
 * scene objects found by name. The constructor points PlayerPrefs at a new temporary file before
 * Yard.Load, so every test starts as a first launch; calling Yard.Load again on the same file
 * stands for a relaunch that restores the save. Parallel runs are switched off because all tests
 * go through these static instances and the static save path.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the example's scene with a new save file and plays it with the player's commands.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // A new empty temp file means no saved progress, so the scene opens on the skin chooser
        // with full needs, as the first test expects.
        PlayerPrefs.path = Path.GetTempFileName();
        Yard.Load();
    }

    /// <summary>
    /// Commands run strictly in order; a later "wait" sees every state change the earlier clicks
    /// made.
    /// </summary>
    static void Do(params string[] commands) { foreach (var c in commands) Yard.Do(c); }
    static PlayerData Data => PlayerData.instance;
    static CharacterControl Pet => MainController.instance.characterControl;
    static Parameter Need(ParamType type) => Data.parameters.First(p => p.type == type);
    /// <summary>
    /// A name counts as shown only when GameObject.Find returns an object for it, so hidden and
    /// missing objects both read as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static string Words(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static bool Pressable(string name) => GameObject.Find(name).GetComponent<Button>().interactable;
    static bool Playing(string name) => GameObject.Find(name).GetComponent<AudioSource>().isPlaying;
    static DayState Daytime => MainController.instance.dayNightController.state;
    /// <summary>
    /// Gets past the first-start flow by confirming the default skin and closing the tutorial.
    /// </summary>
    static void Play() => Do("click SkinDone", "click TutorialDone");

    [Fact]
    public void FirstStartChoosesSkinThenTutorialThenGame()
    {
        Do("wait 10");
        Assert.True(Shown("CreatureSetMenu") && !Shown("MainMenu"));
        Assert.Equal(100, Need(ParamType.Hunger).curValue);
        // Two skins wrap in both directions: from Skin0, left gives Skin1 and right gives Skin0
        // again.
        Do("click SkinLeft");
        Assert.True(Shown("Skin1") && !Shown("Skin0"));
        Do("click SkinRight");
        Assert.True(Shown("Skin0") && !Shown("Skin1"));
        Do("click SkinRight", "click SkinDone");
        Assert.True(Shown("MainMenu") && Shown("Tutorial") && !Shown("CreatureSetMenu") && !Shown("Yard"));
        Do("click TutorialDone", "wait 3.1");
        Assert.True(Shown("Yard") && !Shown("Tutorial") && !Data.isFirstStart);
        // After 3.1 s of play Hunger has fallen by exactly one step, from 100 to 99.
        Assert.Equal(99, Need(ParamType.Hunger).curValue);
    }

    [Fact]
    public void ReturningPlayerKeepsProgress()
    {
        Do("click SkinRight", "click SkinDone", "click TutorialDone", "click FoodButton", "click Buy0", "wait 5", "quit");
        var needs = Data.parameters.Select(p => p.curValue).ToArray();
        // Reloading from the same save file restores the chosen skin, money, food stock and every
        // need value saved at quit.
        Yard.Load();
        Assert.True(Shown("MainMenu") && Shown("Yard") && Shown("Skin1") && !Shown("CreatureSetMenu") && !Shown("Tutorial"));
        Assert.Equal(41, Data.GetMoney());
        Assert.Equal(1, Data.food[0].curCount);
        Assert.Equal(needs, Data.parameters.Select(p => p.curValue));
    }

    [Fact]
    public void NeedsFallEveryDecrementTimeAndTextsFollow()
    {
        Play();
        Do("wait 61");
        // These values fit Hunger losing one point about every three seconds: 61 s gives 20 steps
        // (100 to 80) and 64 s gives 21 (79), where Hunger leaves Perfect.
        Assert.Equal(new[] { 85, 80, 80, 88, 85 }, Data.parameters.Select(p => p.curValue));
        Assert.Equal("80", Words("HungerText"));
        Assert.Equal(ParameterValueState.Perfect, Need(ParamType.Hunger).curState);
        Do("wait 3");
        Assert.Equal(ParameterValueState.Good, Need(ParamType.Hunger).curState);
        Assert.Equal("79", Words("HungerText"));
    }

    [Fact]
    public void ParameterClampsAndFirstThresholdReachedWinsAndCallsOnlyOnChange()
    {
        var happiness = Need(ParamType.Happiness);
        happiness.SetValue(150);
        Assert.Equal(100, happiness.curValue);
        happiness.AddValue(-300);
        Assert.Equal(0, happiness.curValue);
        // The pairs fix the band edges: Perfect from 80, Good 50 to 79, Normal 25 to 49, Bad below
        // 25.
        var expected = new[] { (80, ParameterValueState.Perfect), (79, ParameterValueState.Good), (50, ParameterValueState.Good),
            (49, ParameterValueState.Normal), (25, ParameterValueState.Normal), (24, ParameterValueState.Bad) };
        foreach (var (value, state) in expected)
        {
            happiness.SetValue(value);
            Assert.Equal(state, happiness.curState);
        }
        // The value was left at 24 (Bad), so 70 is a change of state and 60 is not; one call
        // proves the handler runs only on a change.
        int calls = 0;
        happiness.OnStates[1] += () => calls++;
        happiness.SetValue(70);
        happiness.SetValue(60);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void MoodPlaysBadAnimationsTearsSoundAndPose()
    {
        Play();
        // 40 is Normal and gives the sitting pose; 10 is Bad and gives lying down, with tears and
        // the bad-mood sound a frame later.
        Need(ParamType.Happiness).SetValue(40);
        Assert.True(Pet.animator.GetBool("isSeet") && !Pet.animator.GetBool("isStay"));
        Need(ParamType.Happiness).SetValue(10);
        Assert.True(Pet.animator.GetBool("isLay") && !Pet.animator.GetBool("isSeet"));
        Do("wait 0.1");
        Assert.True(Shown("Tears") && Playing("BadMoodSound"));
        // Firing cleanStart must hide the tears even while the mood stays Bad.
        Pet.animator.SetTrigger("cleanStart");
        Do("wait 0.1");
        Assert.False(Shown("Tears"));
        Do("wait 5");
        Assert.Equal("Cry", Pet.animator.state);
        // With isSleep set, a fresh CheckBadMood must stop the bad-mood sound.
        Data.isSleep = true;
        Pet.CheckBadMood();
        Do("wait 0.1");
        Assert.False(Playing("BadMoodSound"));
        Data.isSleep = false;
        Need(ParamType.Happiness).SetValue(90);
        Do("wait 0.1");
        Assert.True(Pet.animator.GetBool("isStay") && !Pet.animator.GetBool("isLay") && !Playing("BadMoodSound"));
    }

    [Fact]
    public void ToiletWalksThereRefillsPaysAndComesBackTurned()
    {
        Play();
        Need(ParamType.Toilet).SetValue(50);
        int hunger = Need(ParamType.Hunger).curValue, cleanness = Need(ParamType.Cleanness).curValue;
        // Six seconds is long enough to reach the toilet, start its sound and take the pet off its
        // start place.
        Do("click ToiletZone", "wait 6");
        Assert.True(Playing("ToiletSound") && !Pet.isDogOnStartPlace);
        Assert.Equal(55, Data.GetMoney());
        // Hunger and Cleanness are checked within a two-point window rather than exactly.
        Assert.InRange(Need(ParamType.Hunger).curValue, hunger - 12, hunger - 10);
        Assert.InRange(Need(ParamType.Cleanness).curValue, cleanness - 22, cleanness - 20);
        Do("wait 5");
        // The way home has four points and ends on the first point of points[0]'s way.
        Assert.Equal(4, Pet.way.Length);
        Assert.Equal(Pet.points[0].way[0], Pet.way[3]);
        Assert.False(Playing("ToiletSound"));
        Do("wait 12");
        Assert.True(Pet.isDogOnStartPlace && Pet.transitionTarget == null && Pressable("CourtshipStart"));
        // On arrival the pet is back at the origin, facing Vector3.forward.
        Assert.True(Vector3.Distance(Pet.transform.position, Vector3.zero) < 0.01f);
        Assert.True(Vector3.Angle(Pet.transform.forward, Vector3.forward) < 1f);
    }

    [Fact]
    public void ZoneClickRefusedWhenPerfectIgnoredAwayOrFirstStartAndBringsPetOut()
    {
        Need(ParamType.Toilet).SetValue(50);
        Need(ParamType.Sleep).SetValue(50);
        // Before the first-start flow is finished, a zone click gives no transition target.
        Do("click ToiletZone");
        Assert.Null(Pet.transitionTarget);
        Play();
        Do("click ToiletZone");
        Assert.NotNull(Pet.transitionTarget);
        // Clicking SleepZone while the pet is in ToiletZone switches its way to points[4].way,
        // with isInZone still set.
        Do("wait 3", "click SleepZone", "wait 3.5");
        Assert.True(Pet.way == Pet.points[4].way && GameObject.Find("ToiletZone").GetComponent<EventZone>().isInZone);
        // At 99 (Perfect) a click on the zone the pet is in leaves the value unchanged.
        Need(ParamType.Toilet).SetValue(99);
        Do("click ToiletZone", "wait 0.1");
        Assert.Equal(99, Need(ParamType.Toilet).curValue);
        Do("wait 10");
        Assert.True(Pet.isDogOnStartPlace);
        // At the full value of 100 the click plays Refuse and gives no transition target.
        Need(ParamType.Toilet).SetValue(100);
        Do("click ToiletZone");
        Assert.Equal("Refuse", Pet.animator.state);
        Assert.Null(Pet.transitionTarget);
    }

    [Fact]
    public void SleepBringsNightSnoresRefillsAndWakesToDay()
    {
        Play();
        Need(ParamType.Sleep).SetValue(10);
        // Console output is captured so the logged "[sound] Snore" line can be checked.
        var printed = new StringWriter();
        Console.SetOut(printed);
        Do("click SleepZone", "wait 6");
        Assert.True(Data.isSleep);
        Do("wait 6");
        // After 12 s, Sleep has climbed from 10 to above 80 and night has come.
        Assert.True(Data.isSleep && Daytime == DayState.Night && Need(ParamType.Sleep).curValue > 80);
        Assert.Contains("[sound] Snore", printed.ToString());
        Do("wait 3");
        Assert.True(!Data.isSleep && Need(ParamType.Sleep).curValue >= 99);
        Assert.Equal(DayState.Day, Daytime);
        Do("wait 10");
        Assert.True(Pet.isDogOnStartPlace && Pet.transitionTarget == null);
        // Once awake, a Bad need must bring the bad-mood sound back.
        Need(ParamType.Hunger).SetValue(10);
        Do("wait 0.1");
        Assert.True(Playing("BadMoodSound"));
    }

    [Fact]
    public void SleepyPetBringsNight()
    {
        Play();
        // 25 is the lowest Normal value; within the 5.1 s wait Sleep reaches Bad, the black screen
        // shows, and night follows 1.2 s later.
        Need(ParamType.Sleep).SetValue(25);
        Do("wait 5");
        Assert.Equal(DayState.Day, Daytime);
        Do("wait 0.1");
        Assert.True(Shown("BlackScreen") && Need(ParamType.Sleep).curState == ParameterValueState.Bad);
        Do("wait 1.2");
        Assert.True(Daytime == DayState.Night && Shown("Moon") && !Shown("Sun"));
    }

    [Fact]
    public void ContextMenuPathsFadeOnArrivalAndSwapDayAndNight()
    {
        Play();
        // On this path the fade comes only on arrival: no black screen at 4 s, then shown at 6 s
        // within 1.6 units of (10, 0, 0).
        Do("menu MoveToRightPoint", "wait 4");
        Assert.False(Shown("BlackScreen"));
        Do("wait 2");
        Assert.True(Shown("BlackScreen") && Vector3.Distance(Pet.transform.position, new Vector3(10, 0, 0)) < 1.6f);
        Do("menu MoveToStartPoint", "wait 10");
        Assert.True(Pet.transitionTarget == null && Vector3.Angle(Pet.transform.forward, Vector3.forward) < 1f);
        Do("menu SetNight", "wait 1.1");
        Assert.True(Daytime == DayState.Night && Shown("Moon"));
        Do("menu SetDay", "wait 1.1");
        Assert.True(Daytime == DayState.Day && Shown("Sun") && !Shown("Moon"));
    }

    [Fact]
    public void ReturningPetWandersAroundFreePointUntilAPath()
    {
        // Relaunching with a finished first start leaves the pet wandering within 3.01 units of
        // freePoint.
        Do("click SkinDone", "click TutorialDone", "quit");
        Yard.Load();
        Do("wait 4");
        Assert.True(Pet.isWalking && Pet.transform.position.magnitude > 0);
        Assert.InRange(Vector3.Distance(Pet.transform.position, Pet.freePoint.position), 0, 3.01f);
        // A context-menu path stops the wandering: both isCanWalk and isWalking go false.
        Do("menu MoveToForwardPoint", "wait 0.1");
        Assert.False(Pet.isCanWalk || Pet.isWalking);
    }

    [Fact]
    public void BuyingFoodAddsItTakesCostPaysRewardAndDisablesWhatCantBePaid()
    {
        Play();
        Do("click FoodButton");
        // Fish costs 60, more than the player has, so Buy2 is disabled and clicking it changes
        // nothing.
        Assert.Equal(new[] { "Fish", "60", "0" }, new[] { Words("Food2Name"), Words("Food2Cost"), Words("Food2Count") });
        Assert.False(Pressable("Buy2"));
        Do("click Buy2", "click Buy1");
        Assert.Equal((0, 1, 26), (Data.food[2].curCount, Data.food[1].curCount, Data.GetMoney()));
        Assert.Equal("1", Words("Food1Count"));
        Assert.Equal("26", Words("MoneyText"));
        Do("click Buy1");
        // After two Fish-less purchases the 26 left drops below the cost of both cheaper foods,
        // disabling Buy0 and Buy1.
        Assert.False(Pressable("Buy0") || Pressable("Buy1"));
        Do("click FoodClose");
        Assert.False(Shown("BuyFoodPoppup"));
    }

    [Fact]
    public void ItemsInUseAreWornOnTheActiveSkin()
    {
        // Items in use are clones parented to bones of the active skin: the cap under Skin0's Hat
        // at scale 2.5 and a -165° tilt, the saddle under Spine at scale 2.
        var hat = GameObject.Find("Cap(Clone)").transform;
        var spine = GameObject.Find("Saddle(Clone)").transform;
        Assert.Equal(("Hat", "Skin0"), (hat.parent.name, hat.parent.parent.name));
        Assert.Equal(2.5f, hat.localScale.x);
        Assert.Equal(Quaternion.Euler(-165, 0, 0), hat.localRotation);
        Assert.Equal(("Spine", 2f), (spine.parent.name, spine.localScale.x));
        Assert.False(Shown("Crown(Clone)"));
    }

    [Fact]
    public void GroomingHoldsPetThenCleansAndWaitsForTheStartPlace()
    {
        Do("click SkinDone", "click TutorialDone", "quit");
        Yard.Load();
        Need(ParamType.Cleanness).SetValue(10);
        // While grooming runs, the pet's position must not change.
        Do("wait 1", "click CourtshipStart", "wait 0.1");
        var held = Pet.transform.position;
        Do("wait 1");
        Assert.Equal(held, Pet.transform.position);
        Do("click CourtshipDone");
        Assert.Equal(100, Need(ParamType.Cleanness).curValue);
        // Away from its start place the pet cannot be groomed: the button is not pressable and a
        // click starts nothing.
        Do("menu MoveToLeftPoint", "wait 0.1", "click CourtshipStart");
        Assert.False(Pressable("CourtshipStart") || MainController.instance.courtshipController.inProcess);
        // Walking back to the start place enables grooming again.
        Do("wait 6", "menu MoveToStartPoint", "wait 10");
        Assert.True(Pressable("CourtshipStart"));
    }
}
