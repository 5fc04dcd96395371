/// <summary>
/// Mission tier values: NONE is 0 and the three tiers use 2 to 4.
/// </summary>
public class MissionTierID
{
	public enum ID
	{
		NONE       		= 0,

		Tier_01   	    = 2,
		Tier_02	    	= 3,
		Tier_03   		= 4,
	}
}
