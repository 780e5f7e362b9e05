/*
 * Tints this object's and its children's renderers with m_color once at Start.
 */
using UnityEngine;

public class MaterialColor : MonoBehaviour
{

	public Color m_color = Color.white; 

	void Start()
	{
		AssignColorToRendererMaterial();
	}

	/// <summary>
	/// Public, so calling it later reapplies a changed m_color.
	/// </summary>
	public void AssignColorToRendererMaterial() 
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) 
		{
			renderer.material.color = m_color;
		}
	}

}
