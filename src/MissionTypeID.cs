/// <summary>
/// Mission type values: NONE is 0 and the two types use 2 and 3.
/// </summary>
public class MissionTypeID
{
	public enum ID
	{
		NONE       		= 0,
		
		Type_01   	    = 2,
		Type_02	    	= 3,
	}
}
