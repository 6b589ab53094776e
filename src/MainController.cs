/*
 * The scene entry point. Awake publishes the static instance through which the other components
 * reach each other. Start initializes the menu, character and day/night in that order, then
 * branches on first start. StartGame either shows the main scene or, when tutorialShow is false,
 * opens the menus and starts the tutorial.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{
    public static MainController instance;

    public MenuController menuController;
    public SceneLoader sceneLoader;
    public CharacterControl characterControl;
    public MoveOnSceneController moveOnSceneController;
    public DayNightController dayNightController;
    public TutorialController tutorialController;
    public CourtshipController courtshipController;

    public Action MainSceneStarted;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        AudioManager.instance.PlayMenuBackgroundSound();
        menuController.Init();
        // Character Init subscribes to PlayerData's parameters, so PlayerData.instance must exist
        // by this point.
        characterControl.Init(PlayerData.instance.selectedSkinId);
        dayNightController.Init();

        if (PlayerData.instance.isFirstStart)
            CreateCharacter();
        else
            StartGame();

        // Every scene start begins awake, whatever sleep state was stored.
        PlayerData.instance.isSleep = false;
        PlayerData.instance.debugLevelId = -1; // debug
    }

    private void CreateCharacter()
    {
        menuController.ShowCreatureSetMenu();
        PlayerData.instance.decrementer.SetDecrementedValue(false);
    }

    public void StartGame()
    {
        if (PlayerData.instance.tutorialShow)
        {
            moveOnSceneController.ShowScene(0);
            menuController.ShowMainMenu();
            menuController.SetData();
            PlayerData.instance.SetFirstStarted();
            PlayerData.instance.decrementer.SetDecrementedValue(true);
            AudioManager.instance.SetPlayerWalkingSource(false);

            // MainSceneStarted is raised only on this path, not when the tutorial starts.
            if (MainSceneStarted != null)
                MainSceneStarted();
        }   
        else
        {
            menuController.ShowMainMenu();
            menuController.SetData();

            tutorialController.StartTutorial();
        }
    }
}
