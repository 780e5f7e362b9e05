/*
 * Contract for objects that render through a camera, set either explicitly or by a parameterless
 * default.
 */
using UnityEngine;

public interface IUseCamera
{
	void SetCamera();
	void SetCamera(Camera c);
	Camera RenderCamera{ get; set; }
}
