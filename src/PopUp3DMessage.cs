using UnityEngine;

/// <summary>
/// The text bubble over the pet; the scripts here only hold a link to it.
/// </summary>
public class PopUp3DMessage : MonoBehaviour
{
}
