/*
 * Hides its own object when closeButton is clicked; closeButton must be set before Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoppupMenu : MonoBehaviour
{
    public Button closeButton;

    protected void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
