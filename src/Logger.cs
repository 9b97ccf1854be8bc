/*
 * Keeps one persistent instance that captures Unity log messages into a static in-memory buffer
 * and shows it through the debug menu. Awake elects the instance and destroys duplicates. OnEnable
 * and OnDisable then hook the log callback and DebugViewManager.OnDebugView only on that instance.
 * Each captured message is stored with a stack trace, and the latest exception that is not a
 * socket exception can be emailed from the menu. Separate static helpers forward analytics events
 * to FlurryAndroid.
 */
using UnityEngine;
using System;

public class Logger : MonoBehaviour 
{
    /// <summary>
    /// Cap on the mailto URL length; longer URLs are cut to this many characters before being
    /// opened.
    /// </summary>
    const int MAX_URL_SIZE = 2083;

    static Logger _instance;

    Vector2 _logScrollPosition;
    bool _isShowingLog;

    public GUIStyle logBackgroundStyle;

    string _lastException;

    /// <summary>
    /// Static, so the buffer is shared by all instances; Clear Log swaps in a new builder rather
    /// than clearing this one.
    /// </summary>
    static System.Text.StringBuilder log = new System.Text.StringBuilder();

    public static Logger Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy lookup for callers that reach Instance before Awake has run; it returns
                // null if no Logger exists in the scene.
                _instance = FindObjectOfType(typeof(Logger)) as Logger;

                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);

            return;
        }
        else
        {
            _instance = this;
        }

        // Keeps the logger alive across scene loads, so log capture continues.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Unity keeps a single log callback. Disabling this component sets it to null, which removes
    /// any other handler as well. A duplicate destroyed in Awake still gets OnEnable and
    /// OnDisable, so only the kept instance touches the callback.
    /// </summary>
    void OnEnable() 
    {
        if (_instance != this)
        {
            return;
        }
		Application.RegisterLogCallback(LogCallbackHandler);
        DebugViewManager.OnDebugView += OnDebugView;
	}

	void OnDisable() 
    {
        if (_instance != this)
        {
            return;
        }
		Application.RegisterLogCallback(null);
        DebugViewManager.OnDebugView -= OnDebugView;
	}

    void LogCallbackHandler(string logString, string stackTrace, LogType type) 
    {
        // Captures the managed stack where the callback runs, with file and line info, and uses it
        // in place of Unity's stackTrace argument.
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        string logEntry = type + ": " + logString + "\n" + st.ToString();
        
        Log(logEntry);

        if (type == LogType.Exception)
        {
            // Socket exceptions are not kept as the last exception, so they never replace an
            // earlier one offered for email.
            if (!logString.Contains("SocketException"))
            {
                _lastException = logEntry;
            }
        }
    }
    
    /// <summary>
    /// Calls are stripped outside DEBUG builds, so the buffer stays empty there even though the
    /// callback still runs.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    static void Log(string message) 
    {
        log.AppendLine(message);
        // The extra empty line separates entries in the displayed log.
        log.AppendLine();
    }

    public static void LogFlurryEvent(string eventName)
    {
        FlurryAndroid.logEvent(eventName, false);
    }

    public static void LogFlurryEvent(string eventName, params string[] keyValues)
    {
        // Arguments alternate key and value; for example ("level", "3", "mode", "hard") becomes
        // {level: 3, mode: hard}, and a repeated key keeps its last value.
        AVDebug.Assert(keyValues.Length % 2 == 0, "Make sure to pass key value pairs");

        System.Collections.Generic.Dictionary<string, string> item = new System.Collections.Generic.Dictionary<string, string>();
        for (int i = 0; i < keyValues.Length; i+=2)
        {
            item[keyValues[i]] = keyValues[i+1];
        }
        
        FlurryAndroid.logEvent(eventName, item, false);
    }

    void OnDebugView()
    {
        if (_isShowingLog)
        {
            if (GUILayout.Button("Hide Log"))
            {
                _isShowingLog = false;
            }

            _logScrollPosition = GUILayout.BeginScrollView(_logScrollPosition, logBackgroundStyle, GUILayout.Width(Screen.width), GUILayout.Height(400f));
            // A fixed 2048-pixel width lets long lines extend inside the scroll view.
            GUILayout.Label(log.ToString(), GUILayout.Width(2048f)); 
            GUILayout.EndScrollView();
        }
        else
        {
            if (GUILayout.Button("Show Log"))
            {
                _isShowingLog = true;
            }
        }

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("Clear Log"))
            {
                log = new System.Text.StringBuilder();
            }

            if (_lastException != null && GUILayout.Button("Email Last Exception"))
            {
                // Subject and body are URL-escaped so that the exception text fits inside the
                // mailto link.
                string mailtoUrl = "mailto:" + GameConstants.SUPPORT_EMAIL_FOR_IOS_CRASH_LOG +
                    "?subject=" + WWW.EscapeURL(GameConstants.GAME_NAME) + "%20log" +
                        "&body=" + WWW.EscapeURL(_lastException);

                if (mailtoUrl.Length > MAX_URL_SIZE)
                {
                    mailtoUrl = mailtoUrl.Substring(0, MAX_URL_SIZE);
                }

                Application.OpenURL(mailtoUrl);
            }
        }
        GUILayout.EndHorizontal();
    }

}
