/*
 * Switches between the creature-set menu and the main menu, and writes PlayerData's money and need
 * values into their texts. Init subscribes SetData to each parameter's OnValueChange, so
 * PlayerData.instance must be set first, and each further call adds another subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public BlackScreen blackScreen;
    public GameObject creatureSetMenu;
    public GameObject mainMenu;

    public Text moneyText;
    [Tooltip("One text for each of PlayerData.parameters, in the same order")]
    public Text[] parameterTexts;

    /// <summary>
    /// Keeps the main menu's texts current as the needs change.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < PlayerData.instance.parameters.Length; i++)
            PlayerData.instance.parameters[i].OnValueChange += SetData;
    }

    public void ShowCreatureSetMenu()
    {
        mainMenu.SetActive(false);
        creatureSetMenu.SetActive(true);
    }

    public void ShowMainMenu()
    {
        creatureSetMenu.SetActive(false);
        mainMenu.SetActive(true);
    }

    public void SetData()
    {
        moneyText.text = PlayerData.instance.GetMoney().ToString();

        // The loop runs over parameterTexts and indexes parameters with the same index, so there
        // must not be more texts than parameters.
        for (int i = 0; i < parameterTexts.Length; i++)
            parameterTexts[i].text = PlayerData.instance.parameters[i].curValue.ToString();
    }
}
