using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spline helpers that hand out their points one at a time: a Catmull-Rom curve through transforms and
/// an eased Bezier curve over control points.
/// </summary>
public static class Interpolate
{
	public enum EaseType
	{
		EaseInCubic
	}

	/// <summary>
	/// An easing curve: its value after elapsedTime of duration, going from start by distance.
	/// </summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	/// <summary>
	/// EaseInCubic is the only curve there is.
	/// </summary>
	public static Function Ease(EaseType type)
	{
		return EaseInCubic;
	}

	private static float EaseInCubic(float start, float distance, float elapsedTime, float duration)
	{
		float t = elapsedTime / duration;
		return start + distance * t * t * t;
	}

	/// <summary>
	/// slices + 1 points from the first to the last control point, spaced by the easing curve.
	/// </summary>
	public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, int slices)
	{
		for (int i = 0; i <= slices; i++)
		{
			yield return Bezier(points, ease(0.0f, 1.0f, i, slices));
		}
	}

	/// <summary>
	/// De Casteljau: the control points are blended pairwise until one is left.
	/// </summary>
	private static Vector3 Bezier(Vector3[] points, float t)
	{
		Vector3[] p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
			{
				p[i] = p[i] + (p[i + 1] - p[i]) * t;
			}
		}
		return p[0];
	}

	/// <summary>
	/// slices points per span from node to node, read from the transforms as they are handed out.
	/// Without loop it ends on the last node; with loop it joins the last node to the first and never
	/// ends.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Transform[] nodes, int slices, bool loop)
	{
		int n = nodes.Length;
		int spans = loop ? n : n - 1;
		do
		{
			for (int i = 0; i < spans; i++)
			{
				Vector3 p0 = nodes[loop ? (i - 1 + n) % n : Mathf.Max(i - 1, 0)].position;
				Vector3 p1 = nodes[i].position;
				Vector3 p2 = nodes[(i + 1) % n].position;
				Vector3 p3 = nodes[loop ? (i + 2) % n : Mathf.Min(i + 2, n - 1)].position;
				for (int s = 0; s < slices; s++)
				{
					yield return CatmullRom(p0, p1, p2, p3, (float)s / slices);
				}
			}
		}
		while (loop && n > 0);
		if (n > 0)
		{
			yield return nodes[n - 1].position;
		}
	}

	/// <summary>
	/// The point at t (0 to 1) of the span from p1 to p2, p0 and p3 being the nodes either side.
	/// </summary>
	public static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		return 0.5f * (2.0f * p1 + (p2 - p0) * t + (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * (t * t) + (3.0f * p1 - p0 - 3.0f * p2 + p3) * (t * t * t));
	}
}
