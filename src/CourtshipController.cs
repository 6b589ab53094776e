/*
 * Flags a courtship as running between StartCourtship and EndCourtship; the flag is cleared before
 * OnEndCourtship is invoked, so listeners already see inProcess false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grooming: while inProcess the pet holds still.
/// </summary>
public class CourtshipController : MonoBehaviour
{
    public bool inProcess = false;
    public Action OnEndCourtship;
    public Button courtshipStartButton;

    public void StartCourtship()
    {
        inProcess = true;
    }

    public void EndCourtship()
    {
        inProcess = false;

        if (OnEndCourtship != null)
            OnEndCourtship();
    }
}
