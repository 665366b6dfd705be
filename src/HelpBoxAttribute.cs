/*
 * Holds a help message, its HelpBoxType and spacing for an inspector drawer.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class HelpBoxAttribute : PropertyAttribute
{
    public string message;
    public float space;
    public HelpBoxType type;

    public HelpBoxAttribute(string message, HelpBoxType type = HelpBoxType.None, float space = 5, int order = 0)
    {
        this.message = message;
        this.type = type;
        this.space = space;
        // order is the inherited PropertyAttribute field that Unity uses to sort several drawers
        // on one field, lowest first.
        this.order = order;
    }
}
