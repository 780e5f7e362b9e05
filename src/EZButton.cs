/*
 * Declares a parameterless callback delegate type that returns nothing.
 */
using UnityEngine;

public delegate void OnEndCallback();
