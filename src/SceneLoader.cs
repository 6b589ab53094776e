using UnityEngine;

/// <summary>
/// MainController holds a link to it; no script here calls it.
/// </summary>
public class SceneLoader : MonoBehaviour
{
}
