/*
 * Runs enemy waves: Start loads wave and enemy definitions from package XML, builds a pool of
 * inactive enemy objects sized to the largest per-type demand of any wave, then starts the first
 * wave. Each Update counts down every group of the current wave and activates pooled enemies, at
 * most one per group per frame. Once no group has spawns left and the non-civilian active count
 * falls to the wave's crossfade value, the next wave starts and the pool is trimmed to what later
 * waves need. Alongside, a coroutine alternates war and peace phases that gate firing tickets, and
 * grenade throws can start a cooldown.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Info about enemies to spawn
public class EnemiesManager : MonoBehaviour
{
	/// <summary>
	/// One spawn group: m_type, m_path and m_count come from XML; m_spawnsLeft is reset to m_count
	/// when its wave starts, and m_timeLeftBeforeSpawn holds the remaining delay in seconds.
	/// </summary>
	[Serializable]
	public class WaveGroup
	{
		public EnemyTypeData    m_type  = null;
		public BasePath         m_path  = null;
		public int              m_count = 0;

		public int              m_spawnsLeft = 0;
		public float            m_timeLeftBeforeSpawn = 0.0f;
	}

	[Serializable]
	public class Wave
	{
		// Ex.: switch to next wave, when amount of enemies drops below 0 (so switch immidiatly)
		public int	m_enemiesLeftBeforeSwitch = 0;
		/// <summary>
		/// Seconds of grenade cooldown after each throw; 0 means GrenadeThrowed starts no cooldown.
		/// </summary>
		public int	m_grenadeTimer = 0;
		public string m_name;
		public List<WaveGroup> m_groups = new List<WaveGroup>();

		/// <summary>
		/// Seconds of the war and peace phases and the firing-ticket cap, copied into the manager
		/// by AssignPropertiesFromWave.
		/// </summary>
		public int m_peaceTime = 5;
		public int m_warTime = 5;
		public int m_shootersCount = 1;

		public bool m_folded = true;
	}
	
	public string	m_wavesFilename;
	public AudioClip m_helicopterSound;
	public AudioClip m_helicopterShotSound;
	public GameObject m_humanHitEffectPrefab   = null;
	public GameObject m_machineHitEffectPrefab = null;
	public GameObject m_helicopterHitEffectPrefab = null;
    public GameObject m_jeepDestroyedPrefab = null;
    public GameObject m_heliDestroyedPrefab = null;


    private EnemiesManagerData m_enemiesManagerData = null;
	public static EnemiesManager Instance;


    public float	m_coverCollectionRange = 2.0f;
	public float	m_enemiesCloseRange    = 15.0f;

	public float CoverCollectionRange { get{ return m_coverCollectionRange; } }

	public float EnemiesCloseRange    { get{ return m_enemiesCloseRange; } }
	/// <summary>
	/// Squared range for comparing against squared distances, e.g. 15 gives 225.
	/// </summary>
	public float EnemiesCloseRangeSqr { get{ return m_enemiesCloseRange * m_enemiesCloseRange; } }

	public static EnemiesManagerData Data 
	{
		// Reads through Instance, so it works only after this component's Awake has run.
		get { return Instance.m_enemiesManagerData; }
	}


	private int m_currentWaveID = 0;
	private Wave m_currentWave = null;

	/// <summary>
	/// Zero-based; after the last wave is passed it equals the wave count.
	/// </summary>
	public int CurrentWaveNumber { get { return m_currentWaveID; }}
	/// <summary>
	/// Is -1 when no waves are loaded.
	/// </summary>
	public int LastWaveNumber { get{ return (m_wavesToPlay.Count - 1); }}
	public string CurrentWaveName { get{ return m_currentWave != null ? m_currentWave.m_name : null; }}

	/// <summary>
	/// ActivateEnemy and DeactivateEnemy move an enemy from one of these lists to the other.
	/// </summary>
	private List<EnemyInstance> m_inactiveEnemies = new List<EnemyInstance>();
	private List<EnemyInstance> m_activeEnemies = new List<EnemyInstance>();

	private List<Wave> m_wavesToPlay = new List<Wave>();

	public List<EnemyInstance> ActiveEnemies{ get{ return m_activeEnemies; } }



	public void Awake()
	{
        // Instance and the data asset are set in Awake so they are available before any Start
        // runs.
        Instance = this;
        m_enemiesManagerData = Resources.Load("Enemy/EnemiesManagerData", typeof(EnemiesManagerData)) as EnemiesManagerData;
	}
	
	// Start is called once before the first execution of Update after the MonoBehaviour is created
	public void Start()
	{
        // These steps must stay in this order: waves are needed to size the pool, pool objects
        // must exist under this object before they are collected, and the first wave needs the
        // collected pool.
        string[] wavesNames = GetMissionWavesNames();
        LoadFromXML(wavesNames);
        LoadEnemiesDataFromXML();

        CreateEnemiesPool();
        FillEnemiesPoolFromChilds();

        m_currentWaveID = 0;
		SpawnEnemiesWave();

		StartCoroutine(ShootingAllowedBlink());
	}

    string[] GetMissionWavesNames()
    {
        MissionData missionData = SessionData.instance.missionData;
        if (missionData == null)
        {
            // A null list makes LoadFromXML load every wave in the file.
            return null;
        }
        return missionData.waves;
    }

	private void FillEnemiesPoolFromChilds()
	{
		EnemyInstance[] enemies = GetComponentsInChildren<EnemyInstance>();
		foreach( EnemyInstance enemy in enemies )
		{
			m_inactiveEnemies.Add(enemy);
            // Pooled enemies start inactive; ActivateEnemy turns them on when a wave group spawns
            // them.
            enemy.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void Update()
	{
		UpdateEnemiesWaves();
	}


	private bool AddEnemy( EnemyTypeData enemyType, BasePath path )
	{
		// Fails without changing state when no inactive enemy of this model is pooled; a found
		// enemy that cannot be placed is already configured by Set but stays inactive, and the
		// caller retries next frame.
		EnemyInstance enemy = GetInactiveEnemyByType(enemyType, path);
		if( enemy == null )
			return false;
		
		if( !enemy.TryToPlace() )
			return false;
				
		ActivateEnemy(enemy);
		return true;
	}

	public void ActivateEnemy(EnemyInstance enemy)
	{
		m_inactiveEnemies.Remove(enemy);
		m_activeEnemies.Add(enemy);
		
		enemy.gameObject.SetActiveRecursively(true);
		// OnSpawn is sent after the object is activated; receivers are optional.
		enemy.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
	}

	public void DeactivateEnemy(EnemyInstance enemy)
	{
		enemy.gameObject.SetActiveRecursively(false);
		m_activeEnemies.Remove(enemy);
		m_inactiveEnemies.Add(enemy);
	}

	private EnemyInstance GetInactiveEnemyByType(EnemyTypeData enemyType, BasePath path)
	{
		if( m_inactiveEnemies.Count <= 0 ) 
			return null;
		
		EnemyInstance enemy = null;
		
		// Takes the first inactive enemy whose model data matches the type's model, then
		// configures it with the type and path before returning it.
		foreach( EnemyInstance instance in m_inactiveEnemies)
		{
			if( instance.GetComponent<EnemyModel>().ModelData() == enemyType.Model() )
			{
				enemy = instance;
				break;
			}
		}
		
		if( enemy == null) 
		{
			return null;
		}
		
		enemy.Set(enemyType, path);
		return enemy;
	}

	public void AlertAllEnemies()
	{
	}
	
	
	
	
	void CreateEnemiesPool()
	{
        // Starting from wave 0 sizes the pool for the largest need of every type over the whole
        // mission.
        System.Collections.Hashtable maxParticipants = CollectWavesMaxParticipants(0);
        foreach (System.Collections.DictionaryEntry item in maxParticipants)
        {
            CreatePoolEnemyInstance((EnemyTypeData)item.Key, (int)item.Value);
        }
	}
	
	void CreatePoolEnemyInstance( EnemyTypeData enemyType, int enemyCount )
	{
        Debug.Log("--==> CreatePoolEnemyInstance, " + enemyType + ", count = " + enemyCount);

		for( int i = 0; i < enemyCount; i++ )
		{
			CreateEnemyInstance(enemyType);
		}
	}

	void CreateEnemyInstance( EnemyTypeData enemyType )
	{
		// Parenting to this object is what lets FillEnemiesPoolFromChilds find the new enemy among
		// the children.
		GameObject go = enemyType.Create(this);
		go.transform.parent = transform;
	}

	void FreePoolFromObsoleteEnemies()
	{
		// Marks every inactive enemy for deletion, then for each type keeps up to the count still
		// needed from the current wave onward, matching the GameObject name to the type's name;
		// the rest are destroyed. Active enemies are not touched. Example: 2 soldiers needed and 5
		// inactive soldiers named like the type leave 3 to destroy.
		EnemyInstance[] candidatesForDel = new EnemyInstance[m_inactiveEnemies.Count];
		bool[] isToDel = new bool[m_inactiveEnemies.Count];
		for (int i = 0; i < m_inactiveEnemies.Count; i++)
		{
			candidatesForDel[i] = m_inactiveEnemies[i];
			isToDel[i] = true;
		}

        System.Collections.Hashtable maxParticipants = CollectWavesMaxParticipants(m_currentWaveID);

        foreach (System.Collections.DictionaryEntry item in maxParticipants)
        {
            EnemyTypeData enemyType = item.Key as EnemyTypeData;
            int enemyCount = (int)item.Value;
            for (int icand = 0; icand < candidatesForDel.Length && enemyCount > 0; icand++)
			{
                if (candidatesForDel[icand].name.Equals(enemyType.name))
				{
                    isToDel[icand] = false;
                    enemyCount--;
				}
			}
        }

		for (int icand = 0; icand < candidatesForDel.Length; icand++)
		{
			if (isToDel[icand])
			{
				RemoveEnemyFromPool(candidatesForDel[icand]);
			}
		}
	}

	private void RemoveEnemyFromPool( EnemyInstance enemy )
	{
		m_inactiveEnemies.Remove(enemy);
		Destroy(enemy.gameObject);
	}

	private void SpawnEnemiesWave()
	{
		if( m_currentWaveID > 0 )
		{
			// Runs after m_currentWaveID has advanced, so trimming counts only this wave and later
			// ones.
			FreePoolFromObsoleteEnemies();
		}
		m_currentWave = m_wavesToPlay[m_currentWaveID];

		Debug.Log("Spawning wave: " + m_currentWave.m_name);

		AssignPropertiesFromWave(m_currentWave);

		foreach( WaveGroup group in m_currentWave.m_groups )
		{
			// Group delays are not reset here; each group's wait was set when its XML was parsed.
			group.m_spawnsLeft = group.m_count;
		}

		if( m_currentWaveID > 0 )
		{ 
			// Don't play it for first wave
			AudioManager.Play(EnemiesManager.Data.WaveStartSound);			
		}
	}
	
	private void UpdateEnemiesWaves()
	{
		// Spawn new enemies and if general delay is passed, switch to the next group
		bool noneAdded = false;// We're not finished with spawning if at least one is added

		// noneAdded becomes true while any group still has spawns left, including one whose
		// AddEnemy failed, and that alone blocks wave switching this frame. Once its delay runs
		// out a group adds at most one enemy per frame; e.g. count 3 with wait 2.0 spawns on three
		// successive frames after about two seconds if matching enemies are pooled.
		foreach( WaveGroup group in m_currentWave.m_groups )
		{
			if( group.m_spawnsLeft > 0 )
			{
				// Wait first
				if( group.m_timeLeftBeforeSpawn > 0.0f )
				{
					group.m_timeLeftBeforeSpawn -= Time.deltaTime;
					if( group.m_timeLeftBeforeSpawn > 0.0f )
					{
						// Not to spawn yet, but should in future, so don't switch to next wave
						noneAdded = true; 
						continue;
					}
				}

				if( AddEnemy(group.m_type, group.m_path) )
				{
					group.m_spawnsLeft--;
				}
				noneAdded = true;
			}
		}

		if( noneAdded == true )
			return;

		// Switch wave to next
		if( m_currentWaveID < m_wavesToPlay.Count )
			
		{
			// Check for cross-fade - when enemies amount is below the config value, switch to the next one
			// Only non-civilians are counted

			int count = 0;
			foreach( EnemyInstance enemy in m_activeEnemies)
			{
				if(!enemy.GetEnemyType().IsCivilian)
					count++;
			}

			// Example: crossfade 2 starts the next wave as soon as two or fewer non-civilian
			// enemies are active; the tutorial lock can hold the switch.
			if( count <= m_currentWave.m_enemiesLeftBeforeSwitch && TutorialManager.isChangeWaveLocked == false )
			{
				m_currentWaveID++;
                GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.WavePassed);
                // After the last wave the index equals the wave count, so AllEnemiesKilled fires
                // once; later frames keep updating the last wave and the outer guard blocks any
                // further switch.
                if (m_currentWaveID < m_wavesToPlay.Count)
				{
					SpawnEnemiesWave();	
				}
                else
                {
                    GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.AllEnemiesKilled);
                }			
			}		
		}
	}


	public void OnCoverDestroyed(GameObject cover)
	{
		GameStatistics.addValue("destroyed_covers");

		// Broadcast cover destruction - enemies will check their cover
		foreach( EnemyInstance enemy in m_activeEnemies )
		{
			// Only active enemies are told; receivers are optional.
			enemy.SendMessage("OnCoverDestroyed", cover, SendMessageOptions.DontRequireReceiver);
		}
	}

	
	

	public void ResetWaves()
	{
		m_wavesToPlay.Clear();
	}

	XmlNode WaveNodeByName( XmlNodeList waveNodes, string waveName )
	{
		// Returns the first node whose name attribute equals waveName exactly, or null; a wave
		// node without a name attribute throws NullReferenceException.
		foreach( XmlNode waveNode in waveNodes )
		{
			if( waveNode.Attributes["name"].Value.Equals(waveName))
			{
				return waveNode;
			}
		}
		return null;
	}

	public void LoadFromXML( string[] wavesNames )
	{
        Const.InitDlcIfNeeded();

        XmlDocument wavesXml = DLC_Manager.instance.GetPackageXML(m_wavesFilename + ".xml");
        ResetWaves();

        XmlNodeList xmlWaves = wavesXml.SelectNodes("waves/wave");

        // Null names load all waves in file order; otherwise waves follow the given order, and a
        // repeated name yields separate Wave objects parsed from the same node.
        if (wavesNames == null)
        {
            foreach( XmlNode waveNode in xmlWaves )
            {
                Wave wave = LoadWaveFromXmlNode( waveNode );
                m_wavesToPlay.Add( wave );
            }
        }

        else
        {
            foreach (string waveName in wavesNames)
            {
                XmlNode waveNode = WaveNodeByName(xmlWaves, waveName);
                Assert.Test(waveNode != null, "Cannot find wave data for mission wave " + waveName);
                m_wavesToPlay.Add(LoadWaveFromXmlNode(waveNode));
                Debug.Log("EnemiesManager::LoadFromXML -> wave added, name = " + waveName);
            }
        }

        // Try to release resources from the XMLNodeList and / or any temporary objects
        wavesNames = null;
        wavesXml = null;
        // The XML is unloaded after parsing, so the Wave objects hold no node references.
        DLC_Manager.instance.UnloadXML(m_wavesFilename + ".xml");

        Debug.Log("EnemiesManager::LoadFromXML -> waves loaded, count = " + m_wavesToPlay.Count);
    }

	private static int IntOrZeroAttribute( XmlNode node, string attributeName )
	{
		// A missing attribute gives 0; a present but non-integer value makes int.Parse throw.
		if( node.Attributes[attributeName] == null )
			return 0;

		return int.Parse( node.Attributes[attributeName].Value );
	}
	
	private static Wave LoadWaveFromXmlNode( XmlNode waveNode )
	{
		Wave wave = new Wave();
		// name, crossfade, peace_time, war_time and shooters_count are required: a missing one
		// leaves a null attribute, and reading its Value throws.
		wave.m_name = waveNode.Attributes["name"].Value;

		wave.m_enemiesLeftBeforeSwitch = int.Parse( waveNode.Attributes["crossfade"].Value );
		wave.m_peaceTime = int.Parse(waveNode.Attributes["peace_time"].Value);
		wave.m_warTime = int.Parse(waveNode.Attributes["war_time"].Value);
		wave.m_shootersCount = int.Parse(waveNode.Attributes["shooters_count"].Value);
		
		// grenades throwing right after the wave started
		wave.m_grenadeTimer =  IntOrZeroAttribute(waveNode, "grenade_timer");

		// parse groups
		XmlNodeList xmlGroups = waveNode.SelectNodes("group");
		foreach( XmlNode groupNode in xmlGroups )
		{
			WaveGroup waveGroup = LoadWaveGroupFromXMLNode( groupNode );
			wave.m_groups.Add(waveGroup);
		}
		
		return wave;
	}

	private static WaveGroup LoadWaveGroupFromXMLNode( XmlNode groupNode )
	{
		WaveGroup waveGroup = new WaveGroup();
		
		// Enemy type
		string enemyType = groupNode.Attributes["enemy"].Value;
        // Enemy types are loaded from Resources at Enemy/Type/<enemy> and paths are found by scene
        // object name, so GameObject.Find sees only objects that are active when the waves load.
        string resPath = "Enemy/Type/" + enemyType;
		waveGroup.m_type = Resources.Load(resPath, typeof(EnemyTypeData)) as EnemyTypeData;
		Assert.Test( waveGroup.m_type != null, "Cannot load enemy " + resPath );

		// Navigation mesh
		string meshName = groupNode.Attributes["mesh"].Value;
		GameObject meshObject = GameObject.Find(meshName);
		Assert.Test( meshObject != null, "Cannot findnav mesh " + meshName );
		waveGroup.m_path = meshObject.GetComponent<BasePath>();
		Assert.Test( waveGroup.m_path != null, "Object " + meshName + " is not BasePath" );

		// Spawn count
		waveGroup.m_count = int.Parse(groupNode.Attributes["count"].Value);



		// Time till next wave - default value
		waveGroup.m_timeLeftBeforeSpawn = 0.0f;

		// Time till next wave, if the attribute exists, then read the value
		if (groupNode.Attributes["wait"] != null)
		{
			// Invariant culture makes "1.5" parse the same under any system locale.
			waveGroup.m_timeLeftBeforeSpawn = float.Parse(groupNode.Attributes["wait"].Value, CultureInfo.InvariantCulture);
		}

		return waveGroup;
	}


	/// <summary>
	/// Checks run in order: civilians always pass, a current holder keeps its ticket even in a
	/// peace phase, then new tickets are refused during peace or when the cap is reached. Example:
	/// with shooters_count 2 and two holders, a third enemy is refused until one calls
	/// UnregisterFiringTicket.
	/// </summary>
	public bool RegisterFiringTicket( EnemyInstance enemy )
	{
		// Civilians do not need tickets
		if( enemy.GetEnemyType().IsCivilian )
			return true;

		// Already fireing
		if( m_firingTickets.Contains(enemy) )
			return true;
		
		if( !m_shootingAllowed )
			return false;
		
		if( m_firingTickets.Count >= m_maxShootingCount )
			return false;

		m_firingTickets.Add(enemy);
		return true;
	}

	public void UnregisterFiringTicket( EnemyInstance enemy )
	{
		// Removing an enemy that holds no ticket does nothing.
		m_firingTickets.Remove(enemy);
	}

	void AssignPropertiesFromWave(Wave wave)
	{
		m_peaceTime = wave.m_peaceTime;
		m_warTime = wave.m_warTime;
		// The cap applies to new tickets only; existing holders are not dropped when it shrinks.
		m_maxShootingCount = wave.m_shootersCount;
	}

	private IEnumerator ShootingAllowedBlink()
	{
		while( true )
		{
			m_shootingAllowed = true;	
			// m_warTime and m_peaceTime are read at the start of each phase, so a new wave's
			// values apply from the next phase, not the current one.
			yield return new WaitForSeconds(m_warTime);

			m_shootingAllowed = false;	
			yield return new WaitForSeconds(m_peaceTime);
		}
	}

	public bool GrenadeAllowed { get{ return m_grenadeAllowed; } } 

	private void DenyGrenadeThrowing(float byTime)
	{
		StartCoroutine(DenyGrenadeThrowingCoroutine(byTime));
	}

	private IEnumerator DenyGrenadeThrowingCoroutine(float byTime)
	{
		m_grenadeAllowed = false;
		yield return new WaitForSeconds(byTime);
		// Each throw starts its own coroutine, so with overlapping throws the first one to finish
		// sets the flag back to true.
		m_grenadeAllowed = true;
	}

	public void GrenadeThrowed()
	{
		// A zero timer, also the default when grenade_timer is absent, leaves throwing allowed.
		if (m_currentWave.m_grenadeTimer != 0)
		{
			DenyGrenadeThrowing(m_currentWave.m_grenadeTimer);
		}
	}

    /// <summary>
    /// For each type, takes the maximum of each wave's total from startingFromWaveID to the end.
    /// Example: wave 0 has soldier groups of 3 and 2 (5), wave 1 one group of 4, giving 5 soldiers.
    /// </summary>
    private System.Collections.Hashtable CollectWavesMaxParticipants(int startingFromWaveID)
    {
        System.Collections.Hashtable maxParticipants = new System.Collections.Hashtable();

        for (int iwave = startingFromWaveID; iwave < m_wavesToPlay.Count; iwave++)
        {
            Wave wave = m_wavesToPlay[iwave];

            System.Collections.Hashtable waveMaxParticipants = CollectWaveMaxParticipants(wave);
            foreach (System.Collections.DictionaryEntry item in waveMaxParticipants)
            {
                EnemyTypeData enemyType = (EnemyTypeData)item.Key;
                int waveEnemyCount = (int)item.Value;
                
                int maxCount = maxParticipants.Contains(enemyType) ? (int)(maxParticipants[enemyType]) : 0;
                if (waveEnemyCount > maxCount)
                {
                    maxCount = waveEnemyCount;
                }
                maxParticipants[enemyType] = maxCount;
            }
        }

        return maxParticipants;
    }

    private System.Collections.Hashtable CollectWaveMaxParticipants(Wave wave)
    {
        System.Collections.Hashtable maxParticipants = new System.Collections.Hashtable();

        foreach (WaveGroup group in wave.m_groups)
        {
            EnemyTypeData enemyType = group.m_type;
            int groupCount = group.m_count;

            NavigationPath path = group.m_path as NavigationPath;
            if (path != null)
            {
                // A NavigationPath group counts no more enemies than its fire nodes, e.g. count 6
                // on a path with 4 fire nodes counts 4; other path types count in full.
                int capacity = path.FireNodes.Count;
                if (capacity < groupCount)
                    groupCount = capacity;
            }

            int currentParticipants = maxParticipants.Contains(enemyType) ? (int)(maxParticipants[enemyType]) : 0;
            maxParticipants[enemyType] = currentParticipants + groupCount;
        }

        return maxParticipants;
    }

    public XmlNode GetDataXmlNode(string enemyName)
	{
		// Returns null for an unknown name, since the Hashtable indexer gives null for a missing
		// key.
		return m_enemiesXmlNodes[enemyName] as XmlNode;
	}

	private void LoadEnemiesDataFromXML()
	{
        Const.InitDlcIfNeeded();

		XmlDocument mainXml = DLC_Manager.instance.GetPackageXML("enemies.xml");

		m_enemiesXmlNodes.Clear();

		XmlNodeList enemyNodes = mainXml.SelectNodes("enemies/enemy");
		foreach ( XmlNode enemyNode in enemyNodes )
		{
			XmlAttribute enemyTypeAttribute = enemyNode.Attributes["type"];
			Assert.Test( enemyTypeAttribute != null, "Cannot find \"type\" attribute in enemy xml node" );

			// Keyed by the type attribute; a duplicate type makes Hashtable.Add throw
			// ArgumentException.
			m_enemiesXmlNodes.Add( enemyTypeAttribute.Value, enemyNode );
		}

        // Try to release resources from the XMLNodeList
        mainXml = null;
        DLC_Manager.instance.UnloadXML("enemies.xml");
    }

    public float m_warTime = 5.0f;
    public float m_peaceTime = 5.0f;
    public int m_maxShootingCount = 1;
    private bool m_shootingAllowed = true;
    /// <summary>
    /// Enemies currently allowed to fire; m_maxShootingCount limits it only when a ticket is added.
    /// </summary>
    private readonly List<EnemyInstance> m_firingTickets = new List<EnemyInstance>();

    private bool m_grenadeAllowed = true;

    private readonly System.Collections.Hashtable m_enemiesXmlNodes = new System.Collections.Hashtable();
}
