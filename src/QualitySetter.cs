using UnityEngine;

/// <summary>
/// Device quality class, decided once at start-up, and the count of live ragdolls, which the
/// quality class caps.
/// </summary>
public class QualitySetter
{
	private static bool m_iPad2Device = false;
	private static bool m_androidHighEnd = false;
	private static int m_maxRagdolls = 1;
	private static int m_ragdolls = 0;

	/// <summary>
	/// A multi-core iOS device; objects meant only for such devices show on it.
	/// </summary>
	public static bool IPad2Device
	{
		get { return m_iPad2Device; }
	}

	public static bool AndroidHighEnd
	{
		get { return m_androidHighEnd; }
	}

	/// <summary>
	/// True while fewer ragdolls exist than the device allows.
	/// </summary>
	public static bool RagdollEnabled
	{
		get { return m_ragdolls < m_maxRagdolls; }
	}

	public static void RagdollCreated()
	{
		m_ragdolls++;
	}

	public static void RagdollDestroyed()
	{
		if (m_ragdolls > 0)
			m_ragdolls--;
	}

	public static void SetupQualitySettings()
	{
		bool multiCore = System.Environment.ProcessorCount > 1;
		m_iPad2Device = Application.platform == RuntimePlatform.IPhonePlayer && multiCore;
		m_androidHighEnd = Application.platform == RuntimePlatform.Android && multiCore;

		// Only single-core phones are held to one ragdoll at a time.
		bool mobile = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		m_maxRagdolls = (!mobile || multiCore) ? 4 : 1;
	}
}
