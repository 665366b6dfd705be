/*
 * Marks an array field for a custom inspector drawer. The empty constructor takes no settings, so
 * the mark itself is the only information.
 */
using UnityEngine;

public class SmartArrayAttribute : PropertyAttribute
{
    public SmartArrayAttribute()
    {
    }
}
