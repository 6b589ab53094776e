/*
 * Plays the game's sounds through the single instance that Awake sets. Each frame, Update starts
 * any vehicle source whose distances list has entries and stops any whose list is empty, so
 * callers control those loops only by adding and removing distances. The other sources are started
 * or stopped directly by the public methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A looping source that plays while anything has put a distance in its list.
/// </summary>
[Serializable]
public class VehicleAudioSource
{
    public AudioSource source;
    public List<float> distances = new List<float>();
}

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioSource menuBackgroundSource;
    public AudioSource playerWalkingSource;
    public AudioSource snoreSource;
    [Tooltip("1 plays at the toilet, 2 in a bad mood")]
    public VehicleAudioSource[] vehicleAuidoSources;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        for (int i = 0; i < vehicleAuidoSources.Length; i++)
        {
            var vehicle = vehicleAuidoSources[i];
            // Checking isPlaying keeps a running source from being restarted every frame.
            if (vehicle.distances.Count > 0 && !vehicle.source.isPlaying)
                vehicle.source.Play();
            else if (vehicle.distances.Count == 0 && vehicle.source.isPlaying)
                vehicle.source.Stop();
        }
    }

    public void PlayMenuBackgroundSound()
    {
        menuBackgroundSource.Play();
    }

    public void SetPlayerWalkingSource(bool value)
    {
        if (value)
            playerWalkingSource.Play();
        else
            playerWalkingSource.Stop();
    }

    public void PlaySnoreSound()
    {
        snoreSource.Play();
    }
}
