/*
 * Describes a weapon as serializable data: its id, names, folded flag and a list of parts, each
 * tagged with a slot type. Static helpers map a slot type to a display string or a dummy name, and
 * map a display string back to a type. getPart finds an attached part by its object name.
 */
using System.Collections.Generic;

[System.Serializable]
public class WeaponInfo 
{
	public string		m_id;
	public List<Part>	m_parts = new List<Part>();
	public bool			m_folded	= true;
	public string 		m_objectName = "WeaponObjName";
	public string 		m_name = "Default Name";
	public string 		m_description = "Default Description";

	public enum EPartType
	{
		NONE = -1,
		SCOPE,
		CLIP,
		UNDERBARREL,
		BUTTSTOCK,
		LASER_POINTER,
		SILENCER,
		POD,
		PARTS_COUNT,
	};
	
	[System.Serializable]
	public class Part
	{
		public string 		m_id;
		public string 		m_objectName = "Part Obj Name";
		public EPartType	m_type;

		public Part()
		{
			
		}
		
		public Part( string objName, EPartType type)
		{
			m_objectName = objName;
			m_type = type;
		}

		public Part( string id, string objName, EPartType type)
		{
			m_id = id;
			m_objectName = objName;
			m_type = type;
		}
	}

	public static string m_nonePartName = "none";
	/// <summary>
	/// Static initializers run in textual order, so m_nonePartName already holds "none" when this
	/// part is built. getPart returns this one shared instance for every "none" lookup.
	/// </summary>
	public static Part m_nonePart = new Part( m_nonePartName, EPartType.NONE );

	public static EPartType stringToPartType( string strType )
	{
		// Only real slots are scanned, from SCOPE up to but not including PARTS_COUNT. The match
		// is exact and case-sensitive, so "scope" falls through to NONE below.
		for( int i = 0; i < (int)EPartType.PARTS_COUNT; i++ )
		{
			if ( partTypeToString( (EPartType)i ).Equals( strType ) )
			{
				return (EPartType)i;
			}
		}
		
		return EPartType.NONE;
	}

	public static string partTypeToString( EPartType type )
	{
		switch( type )
		{
		case EPartType.SCOPE:
			return "Scope";
		case EPartType.CLIP:
			return "Clip";
		case EPartType.UNDERBARREL:
			return "Underbarrel";
		case EPartType.BUTTSTOCK:
			return "Buttstock";
		case EPartType.LASER_POINTER:
			return "LaserPointer";
		case EPartType.SILENCER:
			return "Silencer";
		case EPartType.POD:
			return "Pod";
		case EPartType.NONE:
			return "None";
		}
		return null;
	}

	public static string getPartDummyName( EPartType type )
	{
		switch( type )
		{
		case EPartType.SCOPE:
			return "dummy_scope";
		case EPartType.CLIP:
			return "dummy_clip";
		case EPartType.UNDERBARREL:
			return "dummy_underbarrel";
		case EPartType.BUTTSTOCK:
			return "dummy_buttstock";
		case EPartType.LASER_POINTER:
			return "dummy_laserPointer";
		case EPartType.SILENCER:
			return "dummy_silencer";
		case EPartType.POD:
			return "dummy_pod";
		case EPartType.NONE:
			return "none";
		}
		return null;
	}

	public Part getPart( string objName )
	{
		// objName must not be null, because Equals is called on it. If several parts share a name,
		// the first one in m_parts is returned, and null means no match.
		if ( objName.Equals( m_nonePartName ) )
		{
			return m_nonePart;
		}

		for( int i = 0; i < m_parts.Count; i++)
		{
			if ( m_parts[i].m_objectName.Equals ( objName ) )
			{
				return m_parts[i];
			}
		}
		return null;
	}	
}
