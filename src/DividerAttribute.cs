/*
 * Inspector divider settings: line thickness plus space before and after, defaulting to 2, 3 and
 * 3. One field may carry several dividers.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class DividerAttribute : PropertyAttribute
{
    public float spaceBefore;
    public float spaceAfter;
    public float thickness;

    public DividerAttribute(float thickness = 2, float spaceBefore = 3, float spaceAfter = 3)
    {
        this.thickness = thickness;
        this.spaceBefore = spaceBefore;
        this.spaceAfter = spaceAfter;
    }
}
