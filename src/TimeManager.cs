using System;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public float slowdownFactor = 0.05f;
    public float slowdownLength = 2f;

    // Brings the time scale back to 1 over slowdownLength seconds of real time.
    void Update()
    {
        Time.timeScale = Math.Min(Time.timeScale + Time.unscaledDeltaTime / slowdownLength, 1f);
    }

    public void DoSlowMotion()
    {
        Time.timeScale = slowdownFactor;
    }
}
