/*
 * Shows one child renderer per elapsed day of the month in the clock's date and hides the rest,
 * redrawing only when the day changes.
 */
using UnityEngine;

public class CalendarAnimator : MonoBehaviour {

    public ClockAnimatior clock;

    private int day;
    private int _day;

    void Start ()
    {
        day = clock.date.Day;
    }

    private void RunCalendar()
    {
        for(int i = 0; i<this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);
            // For day 5, children 0 to 4 are shown and index 5 onward is hidden.
            if(i > day - 1)
            {
                t.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                t.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    void FixedUpdate () {
        day = clock.date.Day;
        // Because _day starts at 0 and a day is at least 1, the first FixedUpdate always draws.
        if(day != _day)
        {
            _day = day;
            RunCalendar();
        }
    }
}
