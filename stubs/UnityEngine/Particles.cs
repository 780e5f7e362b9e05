// Stand-in for UnityEngine's legacy particles (ParticleEmitter, ParticleAnimator, ParticleRenderer): settings only, no particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		/// <summary>
		/// Always 0 and read-only here, while Unity's can be set.
		/// </summary>
		public float maxEnergy { get; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public Vector3 rndVelocity { get; set; }
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force { get; set; }
		public Vector3 rndForce { get; set; }
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize { get; set; }
	}
}
