/*
 * Holds the integer settings for multikill and headshots-only reputation bonuses, read once from
 * the reputation_bonus element into public readonly fields.
 */
using System.Xml;

public class ReputationBonusData
{
    public readonly int multikill_starts_from;
    public readonly int multikill_time_per_kill;
    public readonly int multikill_reputation_per_kill;
    public readonly int headshots_only_starts_from;
    public readonly int headshots_only_reputation_per_headshot;
    
    public ReputationBonusData(XmlNode node)
    {
        // All five attributes are required: a null node or a missing attribute throws
        // NullReferenceException, and a non-integer value throws FormatException.
        multikill_starts_from = int.Parse(node.Attributes[ "multikill_starts_from" ].Value );
        multikill_time_per_kill = int.Parse(node.Attributes[ "multikill_time_per_kill" ].Value );
        multikill_reputation_per_kill = int.Parse(node.Attributes[ "multikill_reputation_per_kill" ].Value );
        headshots_only_starts_from = int.Parse(node.Attributes[ "headshots_only_starts_from" ].Value );
        headshots_only_reputation_per_headshot = int.Parse(node.Attributes[ "headshots_only_reputation_per_headshot" ].Value );
    }
}
