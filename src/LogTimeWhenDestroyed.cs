/*
 * Logs how many seconds of game time the object existed, from Awake to OnDestroy.
 */
using UnityEngine;

public class LogTimeWhenDestroyed : MonoBehaviour 
{
    float startTime;

    void Awake()
    {
        startTime = Time.time;
    }

    void OnDestroy()
    {
        AVDebug.Log(name + " lived for " + (Time.time - startTime));
    }
}
