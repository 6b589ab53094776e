/*
 * One need meter of the pet: a value clamped to 0..maxValue whose fraction of the maximum maps to
 * a state through PlayerData.statesData. Every change raises OnValueChange. A change of state
 * raises that state's OnStates callback and refreshes the character's bad mood.
 */
using System;
using UnityEngine;

public enum ParamType
{
    None, Happiness, Hunger, Toilet, Sleep, Cleanness
}

public enum ParameterValueState
{
    None, Perfect, Good, Normal, Bad
}

[Serializable]
public class Parameter
{
    PlayerData data;
    public Action[] OnStates;
    public Action OnValueChange;
    
    public ParamType type;

    public int maxValue;
    public int curValue;
    public int decrementTime = 0;

    public ParameterValueState curState;

    public string animationBadStateName;

    public void Init(PlayerData data)
    {
        this.data = data;
        curState = ParameterValueState.None;
        // One callback per state. Each default delegate replays the bad-state animation while the
        // parameter is Bad, and others add their own handlers with +=.
        OnStates = new Action[data.statesData.Length];

        for (int i = 0; i < OnStates.Length; i++)
            OnStates[i] = delegate
            {
                if(curState == ParameterValueState.Bad && animationBadStateName != null && MainController.instance != null)
                {
                    MainController.instance.characterControl.SetBadStateAnimation(animationBadStateName);
                }
            };
    }

    public void SetValue(int value)
    {
        curValue = value;

        if (curValue < 0)
            curValue = 0;
        else if (curValue > maxValue)
            curValue = maxValue;

        CheckValueState();
    }

    public void AddValue(int value)
    {
        curValue += value;

        if (curValue < 0)
            curValue = 0;
        else if (curValue > maxValue)
            curValue = maxValue;

        CheckValueState();
    }

    private float valueFraction;
    private void CheckValueState()
    {
        if (OnValueChange != null)
            OnValueChange();

        valueFraction = (float)curValue / maxValue;

        // statesData is scanned in order and the first entry whose minStateValue the fraction
        // reaches wins, so entries must run from the highest threshold down. With thresholds 0.8,
        // 0.5, 0.2 and 0, a value of 30 of 100 gives 0.3 and selects the third.
        for (int i = 0; i < data.statesData.Length; i++)
        {
            if (valueFraction >= data.statesData[i].minStateValue)
            {
                // Callbacks fire only on a real change. Because Init sets curState to None, the
                // first check always fires one.
                if (curState != data.statesData[i].state)
                {
                    curState = data.statesData[i].state;
                    OnStateChange(i);

                    if (MainController.instance)
                        MainController.instance.characterControl.CheckBadMood();
                }

                break;
            }
        }
    }

    private void OnStateChange(int id)
    {
        if (OnStates[id] != null)
            OnStates[id]();
    }
}
