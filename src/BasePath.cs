using UnityEngine;

/// <summary>
/// Base of the paths a wave group places its enemies on: a NavigationPath for soldiers and jeeps,
/// an AnimatedPath for tanks and helicopters. The scene object is found by the group's mesh name.
/// </summary>
public abstract class BasePath : MonoBehaviour
{
}
