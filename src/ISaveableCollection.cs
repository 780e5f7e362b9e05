/*
 * Contract for collections that write their contents into a given XML node.
 */
using System.Xml;

public interface ISaveableCollection
{
	void Save(XmlNode xml);
}
