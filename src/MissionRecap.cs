/// <summary>
/// Builds the end-of-mission summary as two parallel text columns, one of labels and one of values,
/// plus a title and a failure reason. Each statistic adds a row only when it is above zero, and
/// kills of each kind also add their mission reward times the count to a running kill reward. The
/// total reward row appears only for a won mission.
/// </summary>
public class MissionRecap {
		
	/// <summary>
	/// Each row ends with two newlines in both columns, so labels and values stay on matching lines
	/// when the two strings are shown side by side.
	/// </summary>
	private const string CR = "\n\n";
	
	
	public MissionRecap() 
	{
	
	}
	
	public void Build( out string recapLabels, out string recapValues, out string title, out string reason )
	{
		SessionData ses = SessionData.instance;
		MissionData missionData = ses.missionData;
		
		title = ses.isWon ? TextManager.getString("mission_recap_title_complete").ToUpper() : TextManager.getString("mission_recap_title_failed").ToUpper();
		reason = ses.isWon ? string.Empty : ses.failReason;
		
		string lbls = string.Empty;
		string vals = string.Empty;
			
		// Starts empty and grows by the per-kill reward times the count for each kill type, so
		// three enemies at a reward of 10 each add 30.
		RewardData reward = new RewardData();
		
		if( ses.kill_human > 0 ) {
			lbls	+= TextManager.getString("recap_enemies") + CR;
			vals	+= ses.kill_human + CR;
			reward	+= missionData.reward_kill_ai * ses.kill_human;		
		}
		
		if( ses.kill_boss > 0 ) {
			lbls	+= TextManager.getString("recap_bosses") + CR;
			vals	+= ses.kill_boss + CR;
			reward	+= missionData.reward_kill_boss * ses.kill_boss;
		}
		if( ses.kill_jeep > 0 ) {
			lbls	+= TextManager.getString("recap_vehicles") + CR;
			vals	+= ses.kill_jeep + CR;
			reward	+= missionData.reward_kill_vehicle * ses.kill_jeep;
		}
		if( ses.kill_heli > 0 ) {
			lbls	+= TextManager.getString("recap_helicopters") + CR;
			vals	+= ses.kill_heli + CR;
			reward	+= missionData.reward_kill_heli * ses.kill_heli;
		}
		
		
		// Multikills, headshots and time are shown but add nothing to the reward.
		if( ses.max_multikills > 0 ) {
			lbls	+= TextManager.getString("recap_multikills_max") + CR;
			vals	+= "x" + ses.max_multikills + CR;	
		}		
		if( ses.headshots_total > 0 ) {
			lbls	+= TextManager.getString("recap_headshots") + CR;
			vals	+= ses.headshots_total + CR;
		}
		
		if( ses.time > 0 ) {
			lbls	+= TextManager.getString("recap_time") + CR;
			// Time is rounded up to whole seconds and shown as minutes and seconds, so 125.2
			// seconds becomes 126 and prints as 02:06.
			int intTime = UnityEngine.Mathf.CeilToInt(ses.time);
			string timeStr = string.Format("{0:D2}:{1:D2}", intTime / 60, intTime % 60);
			vals	+= timeStr + CR;
		}
		
		
		if( !reward.IsEmpty() ) {
			lbls	+= TextManager.getString("recap_kills_reward") + CR;
			vals	+= reward.ToString() + CR;
		}
		
		// The total adds the fixed mission reward to the kill reward; a lost mission shows neither
		// the total nor the fixed reward.
		if( ses.isWon ) {
			lbls	+= TextManager.getString("recap_total_reward") + CR;
			vals	+= (missionData.reward_per_mission + reward).ToString() + CR;
		}
		
		recapLabels 	= lbls;
		recapValues 	= vals;
	}
	
	/// <summary>
	/// With number 3, soft 50 and multiple set, the result is " x 50 = 150"; without multiple it is
	/// just "150".
	/// </summary>
	private string GetRewardString( int number, RewardData rd, bool multiple )
	{
		string ret = string.Empty;
		if( rd.soft > 0 )
		{
			if( multiple ) 
				ret += " x " + rd.soft + " = ";
			ret += number * rd.soft;			
		}
		if( rd.hard > 0)
		{
			if( multiple ) 
				ret += " x " + rd.hard + " = ";
			ret += number * rd.hard;			
		}
		return ret;
	}	
}
