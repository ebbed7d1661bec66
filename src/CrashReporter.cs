/*
 * Collects every Unity log message into a newest-first text buffer. When an exception is logged
 * outside the editor, it writes an XML crash report under the persistent data folder. The report
 * holds JSON snapshots of the game controller and three background holders ahead of the log, and a
 * screenshot is captured alongside it. It then launches an external reporter app, shows an error
 * box and resets the scene. Awake must run first so the paths and folder exist.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;

using UnityEngine;
using UnityEngine.UI;

public class CrashReporter : MonoBehaviour 
{
    public GameController GController;
    public MovieBackgroundHolder DefaultBackground;
    public MovieBackgroundHolder TransparentImageBackground;
    public MovieBackgroundHolder TransparentVideoBackground;
    /// <summary>
    /// Both paths are built in Awake from Application.persistentDataPath and share the
    /// CrashReporter/data folder.
    /// </summary>
    private string screenshotPath;
    private string xmlPath;
    private string debugText = string.Empty;

    void Awake()
    {
        screenshotPath = Application.persistentDataPath + "/CrashReporter/data/screenshot.png";
        xmlPath = Application.persistentDataPath + "/CrashReporter/data/crash_report.xml";
        Directory.CreateDirectory(Application.persistentDataPath + "/CrashReporter/data");
    }

    void Start()
    {
        Application.logMessageReceived += CaptureLog;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the static log event from calling into a destroyed component.
        Application.logMessageReceived -= CaptureLog;
    }

    private void CaptureLog(string condition, string stacktrace, LogType type)
    {
        // Each entry is prepended, so the buffer reads newest first and keeps every message since
        // Start, not only errors.
        debugText = "TYPE: " + type.ToString() + "; TIME: " + Time.realtimeSinceStartup.ToString() + "; CONDITION: " + condition + "\r\n" +
            " STACKTRACE: " + stacktrace + "\r\n" +
            " ------------------ \r\n" + debugText;

        // Only LogType.Exception triggers a report; errors and asserts are just recorded, and
        // nothing is reported in the editor.
        if (type == LogType.Exception)
            if (!Application.isEditor)
                SomethingReallyBadHappened(type.ToString());
    }

    private void SomethingReallyBadHappened(string type)
    {
        string gameJson = JsonUtility.ToJson(GController, true);
        string defaultBackgroundJson = JsonUtility.ToJson(DefaultBackground, true);
        string tranImageBackgroundJson = JsonUtility.ToJson(TransparentImageBackground, true); 
        string tranVideoBackgroundJson = JsonUtility.ToJson(TransparentVideoBackground, true);

        // Each snapshot is prepended in turn, so the final text runs: separator, video background,
        // image background, default background, game controller, then the log.
        debugText = "GAME_CONTROLLER: " + gameJson + "\r\n" +
            " ------------------ \r\n" + debugText;

        debugText = "DEFAULT_BACKGROUND: " + defaultBackgroundJson + "\r\n" +
            " ------------------ \r\n" + debugText;

        debugText = "TRANSPARENT_IMAGE_BACKGROUND: " + tranImageBackgroundJson + "\r\n" +
            " ------------------ \r\n" + debugText;

        debugText = "TRANSPARENT_VIDEO_BACKGROUND: " + tranVideoBackgroundJson + "\r\n" +
            " ------------------ \r\n" + debugText;

        debugText = "\r\n" +
            " ------------------ \r\n" + debugText;

        // A screenshot from an earlier report is deleted before a new one is requested at the same
        // path.
        if (File.Exists(screenshotPath))
            File.Delete(screenshotPath);

        // Capture the screenshot
        Application.CaptureScreenshot(screenshotPath);

        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        // The new document has no root yet, so root is null and InsertBefore puts the declaration
        // first; the report element is appended after it.
        XmlElement root = xmlDoc.DocumentElement;
        xmlDoc.InsertBefore(xmlDeclaration, root);

        XmlElement body = xmlDoc.CreateElement("report");

        XmlElement title = xmlDoc.CreateElement("title");
        title.InnerText = type + " " + DateTime.Now.ToLongDateString() + " - " + DateTime.Now.ToLongTimeString();
        body.AppendChild(title);

        XmlElement message = xmlDoc.CreateElement("message"); 
        message.InnerText = debugText;
        body.AppendChild(message);

        xmlDoc.AppendChild(body);
        // The CrashReporter/data folder is created in Awake.
        xmlDoc.Save(xmlPath);

        //Auto run app - crash reporter
        Process p = new Process();
        ProcessStartInfo start = new ProcessStartInfo(Application.streamingAssetsPath + "/CrashReporter/ExplaindioCrashReporter.app");
        start.Verb = "runas";
        p.StartInfo = start;
        p.Start();
			
		DialogBoxes.CallErrorBox("Exception occured!", "Application will restart now. Please send crash report to our team.");

		// LogoutController must sit on the same GameObject, or GetComponent finds nothing to
		// reset.
		GetComponent<LogoutController> ().ResetScene ();
    }
}
