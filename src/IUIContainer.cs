/*
 * A UI object that also tracks child objects and a separate set of subject objects, each added and
 * removed by game object.
 */
using UnityEngine;
using System;
using Object=UnityEngine.Object;

public interface IUIContainer : IUIObject
{
	// Child-parent relationship maintenance
	void AddChild(GameObject go);
	void RemoveChild(GameObject go);
	
	void AddSubject(GameObject go);
	void RemoveSubject(GameObject go);
}
