/*
 * Keeps named integer counters as items of the collection and creates a counter the first time it
 * is set or added to. Reading an unknown id returns 0 and creates nothing, while set and add mark
 * the save data dirty after the change.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// GameStatisticsCollection - collection of
/// game statistic data items.
/// </summary>
public class GameStatisticsCollection : ItemCollection<GameStatisticsItem> {
    public GameStatisticsCollection(XmlNode node) : base(node) { }

    public GameStatisticsItem createNewItem(string id, int val)
    {
        GameStatisticsItem item = new GameStatisticsItem(id, val);
        Items.Add(item);
        return item;
    }

    public int getStatisticValue(string id)
    {
        GameStatisticsItem item = GetItemByID(id);
        if(item == null) return 0;
        return item.Count;
    }

    public void setStatisticValue(string id, int val)
    {
        GameStatisticsItem item = GetItemByID(id);
        if(item == null) item = createNewItem(id, val);
        item.Count = val;
        SaveManager.instance.SetDirty();
    }

    public int addStatisticValue(string id, int val)
    {
        GameStatisticsItem item = GetItemByID(id);
        // A missing counter starts at 0, so adding 5 to an unknown id stores 5 and returns 5.
        if(item == null) item = createNewItem(id, 0);
        item.Count = item.Count + val;
        SaveManager.instance.SetDirty();
        return item.Count;
    }
}
