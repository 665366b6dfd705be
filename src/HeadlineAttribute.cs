/*
 * Holds headline text, an optional subline and spacing for an inspector drawer. Several headlines
 * may be placed on one field.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class HeadlineAttribute : PropertyAttribute
{
    public string headline;
    public string sub;
    public float space;

    public HeadlineAttribute(string headline, string sub, float space = 5)
    {
        this.headline = headline;
        this.sub = sub;
        this.space = space;
    }

    /// <summary>
    /// Leaves sub null when only a headline is given.
    /// </summary>
    public HeadlineAttribute(string headline, float space = 5)
    {
        this.headline = headline;
        this.space = space;
    }
}
