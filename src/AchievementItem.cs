/*
 * Reads one achievement entry from an XML node into read-only fields, and provides a typed
 * collection of these entries built from a parent node. The name and description come from
 * TextManager, looked up by id attributes. FromNode returns false when the name, the description
 * or the stat id is null.
 */
using System.Xml;

public class AchievementItem : Item
{
    int     m_count;
    string  m_statId;
    string  m_name;
	string  m_desctription;
	int		m_achievementId;

	public AchievementItem() { }
    
    public int Value
    {
        get { return m_count; }
    }
	
    public string StatID
    {
        get { return m_statId; }
    }

    public string Name
    {
        get { return m_name; }
    }

    public string Description
        {
        get { return  m_desctription; }
    }

	public int AchievementId
	{
		get { return m_achievementId; }
	}	
	
    public override bool FromNode(XmlNode node)
    {
        // The base call's result is ignored, so only the null checks below decide the return
        // value.
        base.FromNode(node);
        m_count = XmlAttrInt(node, "count");
        m_name  = TextManager.getString(XmlAttrStr(node, "name_id"));
        m_statId= XmlAttrStr(node, "statId");
        m_desctription = TextManager.getString(XmlAttrStr(node, "description_id"));
		m_achievementId = XmlAttrInt(node, "openfeint_id");
        if (m_name == null || m_desctription == null || m_statId == null)
            return false;

        return true;
    }
}

public class AchievementsCollection : ItemCollection<AchievementItem>
{
    public AchievementsCollection(XmlNode node) : base(node) { }
}
