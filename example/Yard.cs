/*
 * Builds the pet game's scene in code and drives it from text commands. Load hands Build to
 * Engine.Load and then calls Engine.Step once. Build creates the scene's objects, sets the fields
 * and button listeners that the game's controllers read, and keeps the roots that can be shown or
 * hidden in panels. Do parses one command line and dispatches it: click presses a button or sends
 * OnMouseDown to an object, menu runs ContextMenu methods by item name, wait passes seconds to
 * Engine.Wait, look prints the visible state, and quit ends the run. Look reads panels and
 * MainController.instance, so Load must run before any look.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: lays out the scene in code, with the fields the editor would set and blank
/// placeholders for art, and passes the player's commands to it.
/// </summary>
public static class Yard
{
    /// <summary>
    /// Build fills this in a fixed order: the five UI panels, then the Yard scene root. Look prints
    /// the names of those that are active in the hierarchy.
    /// </summary>
    private static GameObject[] panels;

    /// <summary>Launches the game: loads the scene and runs its first frame.</summary>
    public static void Load()
    {
        Engine.Load(Build);
        Engine.Step();
    }

    private static void Build()
    {
        // PlayerData comes first, so its Awake runs before the others.
        var dataGO = new GameObject("PlayerData");
        var data = dataGO.AddComponent<PlayerData>();
        data.decrementer = dataGO.AddComponent<Decrementer>();

        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        // The loop flags matter here. In this setup a non-looping source stops as soon as Play is
        // called, so the snore never appears among look's playing sounds, while the looping
        // sources do.
        audio.menuBackgroundSource = Sound("MenuMusic", audio.transform, true);
        audio.playerWalkingSource = Sound("Walking", audio.transform, true);
        audio.snoreSource = Sound("Snore", audio.transform, false);
        // The order matters: AudioManager's tooltip gives index 1 to the toilet sound and index 2
        // to the bad mood, which matches the names here.
        audio.vehicleAuidoSources = new[] { "AmbientSound", "ToiletSound", "BadMoodSound" }
            .Select(n => new VehicleAudioSource { source = Sound(n, audio.transform, true) }).ToArray();

        // MainController comes before the pet, so CharacterControl.Init runs before its Start.
        var mainGO = new GameObject("MainController");
        var main = mainGO.AddComponent<MainController>();
        var menu = main.menuController = mainGO.AddComponent<MenuController>();
        main.sceneLoader = mainGO.AddComponent<SceneLoader>();
        var scenes = main.moveOnSceneController = mainGO.AddComponent<MoveOnSceneController>();
        var dayNight = main.dayNightController = mainGO.AddComponent<DayNightController>();
        var tutorial = main.tutorialController = mainGO.AddComponent<TutorialController>();
        var courtship = main.courtshipController = mainGO.AddComponent<CourtshipController>();

        var canvas = new GameObject("Canvas").transform;
        menu.creatureSetMenu = Panel("CreatureSetMenu", canvas);
        // The lambdas read main.characterControl only when clicked, so it can stay unset until the
        // pet is built at the end of Build.
        Press("SkinLeft", menu.creatureSetMenu, () => main.characterControl.MoveSkin(-1));
        Press("SkinRight", menu.creatureSetMenu, () => main.characterControl.MoveSkin(1));
        Press("SkinDone", menu.creatureSetMenu, main.StartGame);

        tutorial.tutorialPanel = Panel("Tutorial", canvas);
        Label("TutorialText", tutorial.tutorialPanel).text = "Click the toilet and the bed in the yard when your pet needs them.";
        Press("TutorialDone", tutorial.tutorialPanel, tutorial.EndTutorial);

        menu.mainMenu = Panel("MainMenu", canvas);
        menu.moneyText = Label("MoneyText", menu.mainMenu);
        // Makes one label per parameter, in the same order, as parameterTexts requires. Each name
        // comes from the parameter's type, so ParamType.Happiness gives HappinessText.
        menu.parameterTexts = data.parameters.Select(p => Label(p.type + "Text", menu.mainMenu)).ToArray();
        var popup = Panel("BuyFoodPoppup", canvas).AddComponent<BuyFoodPoppup>();
        // Panel left the popup inactive, and FoodButton is the only thing here that shows it.
        Press("FoodButton", menu.mainMenu, () => popup.gameObject.SetActive(true));
        courtship.courtshipStartButton = Press("CourtshipStart", menu.mainMenu, courtship.StartCourtship);
        Press("CourtshipDone", menu.mainMenu, courtship.EndCourtship);

        // Makes one element per food, with children named by index. With the three default foods
        // this gives Food0 to Food2 and buttons Buy0 to Buy2, which click can name.
        popup.elements = data.food.Select((f, i) =>
        {
            var element = Child("Food" + i, popup.transform).AddComponent<BuyFoodUIElement>();
            element.foodImage = Child("Food" + i + "Image", element.transform).AddComponent<Image>();
            element.foodNameText = Label("Food" + i + "Name", element.gameObject);
            element.costText = Label("Food" + i + "Cost", element.gameObject);
            element.countText = Label("Food" + i + "Count", element.gameObject);
            element.buyButton = Press("Buy" + i, element.gameObject, element.Buy);
            return element;
        }).ToArray();
        // Called with no listener, Press only creates and returns the button.
        popup.closeButton = Press("FoodClose", popup.gameObject);

        // BlackScreen sits on the canvas object, which stays active. The black panel it controls
        // starts hidden and carries a CanvasGroup for its alpha.
        var blackScreen = menu.blackScreen = canvas.gameObject.AddComponent<BlackScreen>();
        blackScreen.blackScreenGO = Panel("BlackScreen", canvas);
        blackScreen.canvasGroup = blackScreen.blackScreenGO.AddComponent<CanvasGroup>();

        var yard = new GameObject("Yard");
        // The yard starts hidden and is the only entry in scenes, at index 0. ShowScene(0) shows
        // it, and any other id hides it.
        yard.SetActive(false);
        Child("House", yard.transform);
        scenes.scenes = new[] { yard };
        panels = new[] { menu.creatureSetMenu, tutorial.tutorialPanel, menu.mainMenu, popup.gameObject, blackScreen.blackScreenGO, yard };

        dayNight.dayObjects = new[] { new GameObject("Sun"), new GameObject("DayLight") };
        dayNight.nightObjects = new[] { new GameObject("Moon"), new GameObject("NightLight") };
        foreach (var night in dayNight.nightObjects)
            night.SetActive(false);

        // The start point's trigger covers the walking space around freePoint; the others lie outside it.
        var points = new[]
        {
            Point("StartPoint", EventPoinType.None, 2.5f, 0, 0, (0, 0)),
            Point("LeftPoint", EventPoinType.None, 1, -10, 0, (-5, 2), (-10, 0)),
            Point("RightPoint", EventPoinType.None, 1, 10, 0, (5, 2), (10, 0)),
            Point("ForwardPoint", EventPoinType.None, 1, 0, 10, (2, 5), (0, 10)),
            Point("ToiletPoint", EventPoinType.Toilet, 1, -8, -8, (-4, 0), (-6, -4), (-8, -8)),
            Point("SleepPoint", EventPoinType.Sleep, 1, 8, -8, (4, 0), (6, -4), (8, -8)),
        };
        // Each zone has radius 1.5 and sits about 2.2 units from its point: (-9, -10) against
        // ToiletPoint at (-8, -8). Each zone pairs a point type with a ParamType in
        // addedParamType.
        Zone("ToiletZone", EventPoinType.Toilet, ParamType.Toilet, -9, -10);
        Zone("SleepZone", EventPoinType.Sleep, ParamType.Sleep, 9, -10);

        var assets = new GameObject("Assets");
        // The prefabs sit under an inactive holder, so they stay hidden. A copy made by
        // Instantiate has no parent, so it comes out active.
        assets.SetActive(false);
        data.shopItems = new[]
        {
            new ShopItem { type = ShopItemType.Hat, isUse = true, prefab = Child("Cap", assets.transform) },
            new ShopItem { type = ShopItemType.Hat, isUse = false, prefab = Child("Crown", assets.transform) },
            new ShopItem { type = ShopItemType.Spine, isUse = true, prefab = Child("Saddle", assets.transform) },
        };

        var petGO = new GameObject("Pet");
        // The Rigidbody is what lets the pet's collider meet the trigger spheres of the points and
        // zones, none of which has a Rigidbody of its own.
        petGO.AddComponent<Rigidbody>();
        petGO.AddComponent<SphereCollider>();
        petGO.AddComponent<NavMeshAgent>().speed = 2;
        var pet = main.characterControl = petGO.AddComponent<CharacterControl>();
        // Each skin carries an Animator plus Hat and Spine ItemPlaces. Look names the first skin
        // that is active.
        pet.skinGOs = new[] { Skin("Skin0", petGO.transform), Skin("Skin1", petGO.transform) };
        pet.tiers = Child("Tears", petGO.transform).transform;
        pet.tiers.gameObject.SetActive(false);
        pet.points = points;
        pet.freePoint = new GameObject("FreePoint").transform;
        pet.walkingPointRange = 3;
    }

    /// <summary>
    /// SetParent keeps the world position, so the local position has to be set after it. As a
    /// result x and z are relative to the parent, or are world coordinates when parent is null, and
    /// y is always 0.
    /// </summary>
    private static GameObject Child(string name, Transform parent, float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    private static GameObject Panel(string name, Transform canvas)
    {
        var panel = Child(name, canvas);
        panel.SetActive(false);
        return panel;
    }

    private static Text Label(string name, GameObject parent) => Child(name, parent.transform).AddComponent<Text>();

    private static Button Press(string name, GameObject parent, UnityAction onClick = null)
    {
        var button = Child(name, parent.transform).AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    private static AudioSource Sound(string name, Transform parent, bool loop)
    {
        var source = Child(name, parent).AddComponent<AudioSource>();
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// In Build, each point's way ends at the point's own position: ToiletPoint at (-8, -8), for
    /// example, ends its way at (-8, -8).
    /// </summary>
    private static EventPoint Point(string name, EventPoinType type, float radius, float x, float z, params (float x, float z)[] way)
    {
        // The point and its waypoints are all root objects, so the waypoint positions are world
        // positions and do not follow the point. Waypoints are named like ToiletPointWay0 and
        // ToiletPointWay1.
        var go = Child(name, null, x, z);
        go.AddComponent<SphereCollider>().radius = radius;
        var point = go.AddComponent<EventPoint>();
        point.type = type;
        point.way = way.Select((w, i) => Child(name + "Way" + i, null, w.x, w.z).transform).ToArray();
        return point;
    }

    private static void Zone(string name, EventPoinType pointType, ParamType added, float x, float z)
    {
        var go = Child(name, null, x, z);
        go.AddComponent<SphereCollider>().radius = 1.5f;
        var zone = go.AddComponent<EventZone>();
        zone.pointType = pointType;
        zone.addedParamType = added;
        zone.activateOnEnterObjects = new GameObject[0];
    }

    private static GameObject Skin(string name, Transform pet)
    {
        var skin = Child(name, pet);
        skin.AddComponent<Animator>();
        Child("Hat", skin.transform).AddComponent<ItemPlace>().type = ShopItemType.Hat;
        Child("Spine", skin.transform).AddComponent<ItemPlace>().type = ShopItemType.Spine;
        return skin;
    }

    /// <summary>Runs one of the player's commands (see README); false once the player quits.</summary>
    public static bool Do(string line)
    {
        // The count of 2 keeps everything after the first word as one argument, so names with
        // spaces work. The remainder may still carry leading spaces, which is why it is trimmed
        // below. A blank line gives no words and so a null command.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault(), arg = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case null:
                break;
            case "click":
                Click(arg);
                break;
            case "menu":
                // GetMethods returns only public methods, so a private ContextMenu method is not
                // found. Every match on every active MonoBehaviour runs, and each is invoked with
                // no arguments.
                var commands = Object.FindObjectsOfType<MonoBehaviour>().SelectMany(m => m.GetType().GetMethods()
                    .Where(x => x.GetCustomAttribute<ContextMenuAttribute>()?.menuItem == arg).Select(x => (m, x))).ToList();
                foreach (var (m, method) in commands)
                    method.Invoke(m, null);
                if (commands.Count == 0)
                    Console.WriteLine("no context-menu command " + arg);
                break;
            // Seconds are parsed with the invariant culture, so "wait 0.5" works in any locale.
            // Text that does not parse falls through to the help line.
            case "wait" when float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds):
                Engine.Wait(seconds);
                break;
            case "look":
                Look();
                break;
            case "quit":
                Engine.Quit();
                // Returning false tells Main to stop reading input.
                return false;
            default:
                Console.WriteLine("commands: click NAME, menu NAME, wait SECONDS, look, quit");
                break;
        }
        return true;
    }

    private static void Click(string name)
    {
        // Both lookups cover only active objects. A Button with that name takes precedence over
        // any other object, and if it is not interactable the click is silently ignored.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        var go = GameObject.Find(name);
        if (button)
        {
            if (button.interactable)
                button.onClick.Invoke();
        }
        else if (go)
            go.SendMessage("OnMouseDown");
        else
            Console.WriteLine("nothing named " + name + " to click");
    }

    private static void Look()
    {
        Console.WriteLine("panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        foreach (var text in Object.FindObjectsOfType<Text>())
            Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (var button in Object.FindObjectsOfType<Button>())
            Console.WriteLine("  [" + button.name + "]" + (button.interactable ? "" : " (disabled)"));
        var pet = MainController.instance.characterControl;
        // Lists which of the three pose bools are true; a bool that was never set reads as false.
        var pose = new[] { "isStay", "isSeet", "isLay" }.Where(pet.animator.GetBool);
        Console.WriteLine("pet: " + pet.skinGOs.First(s => s.activeSelf).name + " at " + pet.transform.position + " facing " + pet.transform.forward
            + ", animation " + pet.animator.state + ", " + string.Join(" ", pose) + (pet.tiers.gameObject.activeSelf ? ", in tears" : ""));
        // Only looping sources appear here, because in this setup a non-looping source reports
        // that it is not playing right after Play.
        Console.WriteLine("sounds: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.name)));
        Console.WriteLine(MainController.instance.dayNightController.state);
    }
}
