/*
 * Collects every Unity log message with a local timestamp into a list. When the app loses focus or
 * pauses, it writes each entry as one text line through DataSaver and starts a new list. It
 * subscribes in OnEnable and again in Start, and unsubscribes in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LoggerController : MonoBehaviour
{
    [Serializable]
    public struct Logs
    {
        public string condition;
        public string stackTrace;
        public LogType type;
        public string dateTime;
        public Logs(string condition, string stackTrace, LogType type, string dateTime)
        {
            this.condition = condition;
            this.stackTrace = stackTrace;
            this.type = type;
            this.dateTime = dateTime;
        }

        public override string ToString()
        {
            // Written lines have the form "time|type|message"; the stack trace is kept in the
            // struct but not written.
            return dateTime + "|" + type.ToString() + "|" + condition;
        }

    }

    public bool enableSave = true;
    List<Logs> logInfoList = new List<Logs>();

    private void OnEnable()
    {
        Application.logMessageReceived += LogCallback;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= LogCallback;
    }

    void LogCallback(string condition, string stackTrace, LogType type)
    {
        // The timestamp includes the local UTC offset.
        logInfoList.Add(new Logs(condition, stackTrace, type, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz")));
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            if (enableSave)
            {
                if (logInfoList.Count > 0)
                {
                    foreach(Logs log in logInfoList)
                    {
                        DataSaver.SaveDataText(log.ToString(), @"LogFile.txt", string.Empty);
                    }

                    // Replacing the list means each entry is written once. With enableSave false,
                    // entries keep collecting and are never cleared.
                    logInfoList = new List<Logs>();
                }

            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (enableSave)
            {
                if (logInfoList.Count > 0)
                {
                    foreach (Logs log in logInfoList)
                    {
                        DataSaver.SaveDataText(log.ToString(), @"LogFile.txt", string.Empty);
                    }

                    logInfoList = new List<Logs>();
                }

            }
        }
    }

    void Start()
    {
        // Removing before adding leaves LogCallback subscribed only once on top of the OnEnable
        // subscription.
        Application.logMessageReceived -= LogCallback;
        Application.logMessageReceived += LogCallback;
    }

    void Update()
    {

    }

}
