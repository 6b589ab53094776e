/*
 * Keeps a timer per need in timers, sized on the first Update after being switched on from the
 * length of PlayerData.instance.parameters. The timers keep their values while switched off.
 */
using UnityEngine;

/// <summary>
/// While switched on, lowers each need whose decrementTime is above 0 by 1 every decrementTime seconds.
/// </summary>
public class Decrementer : MonoBehaviour
{
    private bool isDecremented = false;
    private float[] timers = null;

    public void SetDecrementedValue(bool value)
    {
        isDecremented = value;
    }

    void Update()
    {
        if (!isDecremented)
            return;

        var parameters = PlayerData.instance.parameters;
        if (timers == null)
            timers = new float[parameters.Length];

        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameters[i].decrementTime <= 0)
                continue;

            timers[i] += Time.deltaTime;
            if (timers[i] >= parameters[i].decrementTime)
            {
                // Subtracting rather than resetting keeps the leftover time. With decrementTime 3,
                // a timer that reaches 3.02 restarts at 0.02, so the need drops at a steady one
                // point per 3 seconds.
                timers[i] -= parameters[i].decrementTime;
                parameters[i].AddValue(-1);
            }
        }
    }
}
