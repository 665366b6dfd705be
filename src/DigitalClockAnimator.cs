/*
 * Writes the clock's date to a TextMesh as 24-hour time, such as 07:05.
 */
using UnityEngine;

public class DigitalClockAnimator : ClockAnimatior {

    public Transform display;
    

    public override void RunClock(bool playSound)
    {
        display.GetComponent<TextMesh>().text = date.ToString("HH:mm");
    }
}
