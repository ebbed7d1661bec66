/*
 * Keeps one globally reachable instance whose LoadedAudioFile property reads and writes a
 * serialized UI Text. Reading returns empty and writing is ignored while that Text is unassigned.
 */
using FFMPEG;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AudioSettingsController : MonoBehaviour
{
    private static AudioSettingsController instance;

    public static AudioSettingsController Instance
    {
        get
        {
            return instance;
        }
    }

    public string LoadedAudioFile
    {
        get
        {
            string path = String.Empty;
            if (loadedAudioFileField != null)
            {
                path = loadedAudioFileField.text;
            }

            return path;
        }

        set
        {
            if (loadedAudioFileField != null)
            {
                loadedAudioFileField.text = value;
            }
        }
    }


    [SerializeField]
    private Text loadedAudioFileField;

    void Awake()
    {
        // The first instance to run Awake is kept and later ones are not registered. The reference
        // is not cleared when that object is destroyed.
        if (instance == null)
        {
            instance = this;
        }
    }
}
