/*
 * Counts down a time span, two minutes unless Duration is set, from Begin using the wall clock. It
 * shows the time left as M:SS each frame and stops after invoking OnTimerCompleted once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class Timer : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI display;
    private System.TimeSpan duration = System.TimeSpan.FromMinutes(2);
    
    public double Duration
    {
        get { return duration.TotalSeconds; }
        set { duration = System.TimeSpan.FromSeconds(value); }
    }
    
    public UnityEvent OnTimerCompleted { get; private set; } = new UnityEvent();
    
    private System.DateTime start;
    private bool isRunning = false;

    void Start()
    {
        display.text = $"{duration.Minutes}:{duration.Seconds:00}";
    }

    void Update()
    {
        if (!isRunning){ return; }

        var elapsed = System.DateTime.Now - start;

        if (elapsed > duration)
        {
            display.text = "0:00";
            isRunning = false;

            OnTimerCompleted.Invoke();
        }
        else
        {
            var remaining = duration - elapsed;
            // Minutes and Seconds are TimeSpan components, so 75.4 s left shows as 1:15.
            display.text = $"{remaining.Minutes}:{remaining.Seconds:00}";
        }
    }

    public void Begin()
    {
        start = System.DateTime.Now;
        isRunning = true;
    }
}
