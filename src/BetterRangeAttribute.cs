/*
 * Holds the minimum and maximum bounds that a property drawer reads for the marked field. The
 * constructor replaces the defaults of 0 and 1.
 */
using UnityEngine;

public class BetterRangeAttribute : PropertyAttribute
{
    public float minimum = 0;
    public float maximum = 1;

    public BetterRangeAttribute(float minimum, float maximum)
    {
        this.minimum = minimum;
        this.maximum = maximum;
    }
}
