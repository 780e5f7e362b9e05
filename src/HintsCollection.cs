using System.Xml;
using UnityEngine;

/// <summary>
/// Hints collection.
/// </summary>
public class HintsCollection : ItemCollection<Item> {
    /// <summary>
    /// Hints use the plain Item type, so only the base item data is read.
    /// </summary>
    public HintsCollection(XmlNode node) : base(node) { }
}
