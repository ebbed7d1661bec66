/*
 * Drives one video capture from the camera on this object through a VideoRecorderController,
 * raising graphics quality while recording and putting it back afterwards. StartRecord stores the
 * output path and type that StopRecord later splits into a folder and file name. ExitRecord
 * restores quality and closes the recorder, and StopRecord always ends by calling it and then
 * reporting the result to GameController.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class CaptureControl : MonoBehaviour
{
    /// <summary>
    /// Static, so a later StartRecord on any instance replaces the path StopRecord uses.
    /// </summary>
    private static string _filePath;
    private float _startRecord;
    private float _stopRecord;
    private DateTime _startRecordRealTime;
    private FFMPEG.VideoType _videoType;
    private GameController _gameController;
    private Camera _recCamera;

    int _prevQualityLevel;
    private VideoRecorderController _videoRecord;
    private int _qualityLevelBeforeRender;

    void Start()
    {
        // Gives RestoreQuality a level to return to even if SetMaxQuality never runs.
        _qualityLevelBeforeRender = QualitySettings.GetQualityLevel();

        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        _recCamera = GetComponent<Camera>();
        _videoRecord = GetComponent<VideoRecorderController>();
    }

    //PUBLIC
    public void StartRecord(float time, float framerate, string filePath, Vector2 resolution, string temporaryFilesPath, FFMPEG.VideoType type)
    {
        _filePath = filePath;
        _videoType = type;

        var screenRecordWasStarted = _videoRecord.StartRecord(_recCamera, time, framerate, temporaryFilesPath, Mathf.RoundToInt(resolution.x), Mathf.RoundToInt(resolution.y), _gameController);

        // Quality is raised only when the recorder reports that it started.
        if (screenRecordWasStarted)
        {
            SetMaxQuality();
        }
    }


    public void StopRecord(string audioPath)
    {
        UnityEngine.Debug.Log("StopRecord");

        var dirPath = Path.GetDirectoryName(_filePath);
        var fileName = Path.GetFileName(_filePath);
        
        var success = _videoRecord.StopRecord(dirPath, fileName, _videoType, audioPath);
        // A failed render shows an error box, but cleanup and the report below still run.
        if (!success)
        {
            DialogBoxes.CallErrorBox("Render Error", "Error on video rendering. Try again.");
        }

        ExitRecord();

        _gameController.VideoSaved(success);
    }

    public void ExitRecord()
    {
        UnityEngine.Debug.Log("Exit Record");

        RestoreQuality();

        _videoRecord.ExitRecord();
    }

    public void SetMaxQuality()
    {
        // Stores the current level first so that RestoreQuality can return to it.
        _qualityLevelBeforeRender = QualitySettings.GetQualityLevel();

        QualitySettings.SetQualityLevel(4);
    }

    public void RestoreQuality()
    {
        QualitySettings.SetQualityLevel(_qualityLevelBeforeRender);
    }
}
