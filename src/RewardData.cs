/*
 * Pairs a soft and a hard currency amount, built empty, from two ints or from XML. Helpers test
 * for emptiness, format the reward for display and combine rewards.
 */
using UnityEngine;
using System.Xml;

public class RewardData
{
    private int m_soft;
    private int m_hard;
    
    public RewardData()
    {
        m_soft          = 0;
        m_hard          = 0;
    }
    
    public RewardData(int soft, int hard)
    {
        m_soft          = soft;
        m_hard          = hard;
    }
    
    /// <summary>
    /// A missing node or attribute leaves 0. An unparseable value also ends as 0, because TryParse
    /// zeroes its out field on failure.
    /// </summary>
    public RewardData(XmlNode node)
    {
        m_soft = 0;
        m_hard = 0;
        
        if(null != node)
        {
            if(null != node.Attributes["hard"])
                int.TryParse(node.Attributes["hard"].Value, out m_hard);
            
            if(null != node.Attributes["soft"])
                int.TryParse(node.Attributes["soft"].Value, out m_soft);
        }
    }
    
    #region getters
    public int soft
    {
        get
        {
            return m_soft;
        }
    }
    
    public int hard
    {
        get
        {
            return m_hard;
        }
    }
    #endregion

    #region some functions
    public bool IsEmpty()
    {
        return ((m_soft == 0) && (m_hard == 0));
    }
    
    /// <summary>
    /// Only positive amounts are shown, joined by a space. Example: soft 100 and hard 5 give "100 "
    /// plus the sc_name text, then a space, then "5 " plus the hc_name_gc text. When both are zero
    /// the result is an empty string.
    /// </summary>
    public override string ToString()
    {
        string str = string.Empty;

        if(m_soft > 0)
        {
            str += string.Format("{0} {1}", m_soft, TextManager.getString("sc_name"));
        }
        
        if(m_hard > 0)
        {
            if(m_soft > 0)
                str += " ";
            
            str += string.Format("{0} {1}", m_hard, TextManager.getString("hc_name_gc"));
        }
        
        return str;
    }
    #endregion

    #region operators
    /// <summary>
    /// Both operators return a new RewardData and leave their operands unchanged; a null operand
    /// throws NullReferenceException.
    /// </summary>
    public static RewardData operator+(RewardData rwd1, RewardData rwd2)
    {
        return new RewardData(rwd1.soft + rwd2.soft, rwd1.hard + rwd2.hard);
    }

    public static RewardData operator*(RewardData rwd, int n)
    {
        return new RewardData(rwd.soft * n, rwd.hard * n);
    }
    #endregion
}
