using UnityEngine;

/// <summary>
/// Marks a background plane whose renderer a MindImage opens up around itself.
/// </summary>
public class BackgroundPlane : MonoBehaviour
{
}
