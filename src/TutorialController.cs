using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public GameObject tutorialPanel;

    public void StartTutorial()
    {
        tutorialPanel.SetActive(true);
    }

    /// <summary>
    /// Called by the tutorial panel's button: the tutorial counts as shown and the game starts.
    /// </summary>
    public void EndTutorial()
    {
        tutorialPanel.SetActive(false);
        PlayerData.instance.tutorialShow = true;
        MainController.instance.StartGame();
    }
}
