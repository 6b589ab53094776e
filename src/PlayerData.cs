/*
 * Holds the game's tunable values and the player's progress in one MonoBehaviour, reached through
 * the static instance that Awake sets. Awake lays saved PlayerPrefs values over the field
 * defaults, with each key falling back to the current field value, and initialises each Parameter.
 * OnApplicationQuit writes the same keys back. Money changes go through AddMoney, which refreshes
 * the menu texts when a MainController exists, and parameters are looked up by their ParamType.
 */
using System;
using System.Linq;
using UnityEngine;

public enum ShopItemType
{
    Hat, Spine
}

[Serializable]
public class StateData
{
    public float minStateValue;
    public ParameterValueState state;
}

[Serializable]
public class Food
{
    public string name;
    public int cost;
    public Sprite sprite;
    public int curCount;
}

[Serializable]
public class ShopItem
{
    public ShopItemType type;
    public bool isUse;
    public GameObject prefab;
}

/// <summary>
/// The game's settings and the player's progress; the progress is loaded from PlayerPrefs in Awake
/// and saved there when the application quits.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData instance;

    /// <summary>
    /// Each parameter is saved under its type's name, such as Hunger, and GetParameter takes the
    /// first match. Two entries with the same type would therefore share a key, and the second
    /// could not be reached by type.
    /// </summary>
    public Parameter[] parameters =
    {
        new Parameter { type = ParamType.Happiness, maxValue = 100, curValue = 100, decrementTime = 4, animationBadStateName = "Cry" },
        new Parameter { type = ParamType.Hunger, maxValue = 100, curValue = 100, decrementTime = 3, animationBadStateName = "Hungry" },
        new Parameter { type = ParamType.Toilet, maxValue = 100, curValue = 100, decrementTime = 3, animationBadStateName = "Pee" },
        new Parameter { type = ParamType.Sleep, maxValue = 100, curValue = 100, decrementTime = 5, animationBadStateName = "Yawn" },
        new Parameter { type = ParamType.Cleanness, maxValue = 100, curValue = 100, decrementTime = 4, animationBadStateName = "Scratch" },
    };

    // Ordered by descending minStateValue, as Parameter expects.
    public StateData[] statesData =
    {
        new StateData { minStateValue = 0.8f, state = ParameterValueState.Perfect },
        new StateData { minStateValue = 0.5f, state = ParameterValueState.Good },
        new StateData { minStateValue = 0.25f, state = ParameterValueState.Normal },
        new StateData { minStateValue = 0f, state = ParameterValueState.Bad },
    };

    /// <summary>
    /// Counts are saved by index as food0, food1 and so on, so reordering this array hands saved
    /// counts to other foods.
    /// </summary>
    public Food[] food =
    {
        new Food { name = "Bone", cost = 10 },
        new Food { name = "Meat", cost = 25 },
        new Food { name = "Fish", cost = 60 },
    };

    public ShopItem[] shopItems = new ShopItem[0];

    public int money = 50;
    public int rewardForBuyFood = 1;
    public int rewardForToilet = 5;

    public bool isFirstStart = true;
    public bool tutorialShow = false;
    public bool isSleep = false;
    public int selectedSkinId = 0;
    public int debugLevelId = -1;

    public Decrementer decrementer;

    public int onToiletHungerDecrement = 10;
    public int onToiletHappinesDecrement = 5;
    public int onToiletCleanDecrement = 20;

    void Awake()
    {
        instance = this;

        // Bools are stored as 1 or 0, and the field's current value serves as the default when the
        // key is missing.
        isFirstStart = PlayerPrefs.GetInt("isFirstStart", isFirstStart ? 1 : 0) == 1;
        tutorialShow = PlayerPrefs.GetInt("tutorialShow", tutorialShow ? 1 : 0) == 1;
        selectedSkinId = PlayerPrefs.GetInt("selectedSkinId", selectedSkinId);
        money = PlayerPrefs.GetInt("money", money);

        for (int i = 0; i < food.Length; i++)
            food[i].curCount = PlayerPrefs.GetInt("food" + i, food[i].curCount);

        for (int i = 0; i < parameters.Length; i++)
        {
            // Init runs before SetValue, so each parameter has its PlayerData before the saved
            // value is applied.
            parameters[i].Init(this);
            parameters[i].SetValue(PlayerPrefs.GetInt(parameters[i].type.ToString(), parameters[i].curValue));
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("isFirstStart", isFirstStart ? 1 : 0);
        PlayerPrefs.SetInt("tutorialShow", tutorialShow ? 1 : 0);
        PlayerPrefs.SetInt("selectedSkinId", selectedSkinId);
        PlayerPrefs.SetInt("money", money);

        for (int i = 0; i < food.Length; i++)
            PlayerPrefs.SetInt("food" + i, food[i].curCount);

        for (int i = 0; i < parameters.Length; i++)
            PlayerPrefs.SetInt(parameters[i].type.ToString(), parameters[i].curValue);
    }

    public int GetMoney()
    {
        return money;
    }

    /// <summary>
    /// A negative value spends; the main menu's texts are refreshed.
    /// </summary>
    public void AddMoney(int value)
    {
        // There is no lower bound: starting from 50, AddMoney(-25) leaves 25, and AddMoney(-60)
        // leaves -10.
        money += value;

        // MainController.instance may not exist yet, for example before the main controller has
        // woken, so the menu refresh is skipped then.
        if (MainController.instance)
            MainController.instance.menuController.SetData();
    }

    public void AddRewardForBuyFood()
    {
        AddMoney(rewardForBuyFood);
    }

    public void AddRewardForToilet()
    {
        AddMoney(rewardForToilet);
    }

    public void AddParameterValue(ParamType type, int value)
    {
        GetParameter(type).AddValue(value);
    }

    public void SetMaxParameterValue(ParamType type)
    {
        GetParameter(type).SetValue(GetParameter(type).maxValue);
    }

    public bool CheckParameterValueIsMax(ParamType type)
    {
        // Using >= means a value above maxValue also counts as full.
        return GetParameter(type).curValue >= GetParameter(type).maxValue;
    }

    public void SetFirstStarted()
    {
        isFirstStart = false;
    }

    private Parameter GetParameter(ParamType type)
    {
        // First throws InvalidOperationException when no parameter has this type.
        return parameters.First(x => x.type == type);
    }
}
