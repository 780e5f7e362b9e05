/*
 * Cycles the attached camera through a list of replacement shaders, with a no-replacement state
 * after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadersTest : MonoBehaviour
{
	public List<Shader> m_shaders = new List<Shader>();

	private int m_currentShaderID = -1;

	public void SwitchShader()
	{
		// Index -1 means no replacement; with two shaders, successive calls give 0, 1, -1, 0.
		if (++m_currentShaderID >= m_shaders.Count)
		{
			m_currentShaderID = -1;
		}

		if (m_currentShaderID >= 0)
		{
			camera.SetReplacementShader(m_shaders[m_currentShaderID], "RenderType");
		}
		else
		{
			camera.ResetReplacementShader();
		}
	}
}
