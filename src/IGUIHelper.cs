/*
 * Abstracts labelled field widgets for enums, colours, vectors, floats, strings and objects; each
 * takes the current value and returns the value to store.
 */
using UnityEngine;
using System;

public interface IGUIHelper
{
	Enum EnumField(string label, Enum selected);
	Color ColorField(string label, Color color);
	Vector3 Vector3Field(string label, Vector3 val);
	float FloatField(string label, float val);
	string TextField(string label, string val);
	UnityEngine.Object ObjectField(string label, Type type, UnityEngine.Object obj);
}
