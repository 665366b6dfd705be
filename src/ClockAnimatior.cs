/*
 * Base clock that refreshes date from the system clock every physics step, optionally mirrored and
 * shifted by additionalSeconds. It calls the overridable RunClock silently when additionalSeconds
 * changes, and with sound about once per second.
 */
using UnityEngine;

public class ClockAnimatior : MonoBehaviour {

    [HideInInspector]
    public System.DateTime date;
    private float secondsTimer;
    private int _additionalSeconds;
    public int additionalSeconds;

    public bool invertTime;

    void Start()
    {
        _additionalSeconds = additionalSeconds;
        GetTime();
    }

    private void  GetTime()
    {
        System.DateTime temp = System.DateTime.Now;
        if (invertTime == true)
        {
            // Mirrors the time of day and keeps the date part, so 14:20:10 becomes 09:39:49.
            int hour = 23 - temp.Hour;
            int minute = 59 - temp.Minute;
            int second = 59 - temp.Second;
            temp = new System.DateTime(temp.Year, temp.Month, temp.Day, hour, minute, second);
        }
        date = temp;

        date = date.AddSeconds(additionalSeconds);
    }

    public virtual void RunClock(bool playSound) { }

    private void RunClockPerSecond()
    {
        if(_additionalSeconds == additionalSeconds)
        {
            RunClock(true);
        }
    }
    
    void FixedUpdate()
    {
        GetTime();
        if (_additionalSeconds != additionalSeconds)
        {
            _additionalSeconds = additionalSeconds;
            RunClock(false);
        }

        secondsTimer += Time.fixedDeltaTime;
        // The timer is reset to zero rather than reduced by one, so any overshoot past a second is
        // dropped.
        if (secondsTimer >= 1f)
        {
            RunClockPerSecond();
            secondsTimer = 0f;
        }
    }
}
