/*
 * Marks a field for a custom inspector drawer. It carries no settings, so the mark itself is the
 * only information.
 */
using UnityEngine;

public class CompactAttribute : PropertyAttribute
{
}
