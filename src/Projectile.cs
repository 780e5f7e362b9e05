using UnityEngine;

/// <summary>
/// A rocket or grenade in flight. On its first collision, or once it falls below
/// m_destroyFloorLevelY, it spawns its explosion with its own damage and destroys itself.
/// </summary>
public class Projectile : MonoBehaviour
{
	public GameObject m_explosionPrefab;
	public float m_damage = 30.0f;
	public AudioSource m_explosionSoundPrefab;
	public float m_destroyFloorLevelY = -1000.0f;

	private bool m_exploded = false;

	void Update()
	{
		if (transform.position.y < m_destroyFloorLevelY)
		{
			Explode();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		Explode();
	}

	void Explode()
	{
		if (m_exploded)
		{
			return;
		}
		m_exploded = true;

		if (m_explosionPrefab)
		{
			// Explosion takes its sound in Awake, so a sound given by the weapon is set on the
			// template just for this copy and the template's own sound is put back afterwards.
			Explosion template = m_explosionPrefab.GetComponent<Explosion>();
			AudioSource templateSound = template ? template.m_soundPrefab : null;
			if (template && m_explosionSoundPrefab)
			{
				template.SoundPrefab = m_explosionSoundPrefab;
			}

			GameObject explosionObject = (GameObject)Instantiate(m_explosionPrefab, transform.position, m_explosionPrefab.transform.rotation);

			if (template)
			{
				template.SoundPrefab = templateSound;
				explosionObject.GetComponent<Explosion>().SetDamage(m_damage);
			}
		}

		Destroy(gameObject);
	}
}
