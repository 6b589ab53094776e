/*
 * Shows only the scene at index id; an id that is out of range hides them all.
 */
using UnityEngine;

public class MoveOnSceneController : MonoBehaviour
{
    public GameObject[] scenes;

    public void ShowScene(int id)
    {
        for (int i = 0; i < scenes.Length; i++)
            scenes[i].SetActive(i == id);
    }
}
