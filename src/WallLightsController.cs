/*
 * Plays lights_on when the clock's time of day enters a configured window and lights_off when it
 * leaves, once per transition.
 */
using UnityEngine;

public class WallLightsController : MonoBehaviour {

    /// <summary>
    /// x, y and z are read as hours, minutes and seconds, truncated to whole numbers.
    /// </summary>
    public Vector3 startTime = new Vector3(18, 00, 00);
    public Vector3 endTime = new Vector3(09, 00, 00);

    public ClockAnimatior clock;

    private System.TimeSpan start;
    private System.TimeSpan end;
    private System.TimeSpan now;

    private Animator animator;

    /// <summary>
    /// Because the lights start as disabled, no lights_off is played when the scene opens outside
    /// the window.
    /// </summary>
    private bool isDisabled = true;
    private bool isActive = false;

    void Start () {
        animator = GetComponent<Animator>();
        start = new System.TimeSpan((int)startTime.x, (int)startTime.y, (int)startTime.z);
        end = new System.TimeSpan((int)endTime.x, (int)endTime.y, (int)endTime.z);
    }
	
	void FixedUpdate () {
        now = clock.date.TimeOfDay;

        // A window whose start is after its end wraps past midnight. With the defaults of 18:00 to
        // 09:00, 22:30 and 07:00 are on and 12:00 is off; both bounds are inclusive.
        if (start <= end)
        {
            if (now >= start && now <= end)
            {
                if (!isActive)
                {
                    isActive = true;
                    isDisabled = false;
                    animator.Play("lights_on");
                }
            }
            else
            {
                if (!isDisabled)
                {
                    animator.Play("lights_off");
                    isDisabled = true;
                    isActive = false;
                }
            }
        }
        else
        {
            if (now >= start || now <= end)
            {
                if (!isActive)
                {
                    isActive = true;
                    isDisabled = false;
                    animator.Play("lights_on");
                }
            }
            else
            {
                if (!isDisabled)
                {
                    animator.Play("lights_off");
                    isDisabled = true;
                    isActive = false;
                }
            }
        }
	}
}
