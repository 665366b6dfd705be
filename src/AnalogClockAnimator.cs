/*
 * Turns three hand transforms to match the time of day in the inherited date, and starts or stops
 * a tick sound as the base clock asks.
 */
using UnityEngine;
using System;

public class AnalogClockAnimator : ClockAnimatior {

    public Transform hours;
    public Transform minutes;
    public Transform seconds;

    public AudioSource clockTick;

    /// <summary>
    /// Integer division gives whole degrees: 30 per hour and 6 per minute or second. The product is
    /// negated so the hands turn the other way about z; for example, 3.5 hours gives -105 degrees.
    /// </summary>
    private float hoursToDegrees = 360 / 12;
    private float minutesToDegrees = 360 / 60;
    private float secondsToDegrees = 360 / 60;

    public override void RunClock(bool playSound) {
        TimeSpan time = date.TimeOfDay;
        hours.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalHours * -hoursToDegrees);
        minutes.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalMinutes * -minutesToDegrees);
        seconds.localRotation = Quaternion.Euler(0f, 0f, (float)time.TotalSeconds * -secondsToDegrees);
        if (clockTick)
        {
            if (playSound == true)
            {
                clockTick.Play();
            }
            else
            {
                clockTick.Stop();
            }
        }
    }
}
