/// <summary>
/// Default is 0 and Upgrade_1 to Upgrade_4 are 1 to 4; None is -1.
/// </summary>
public enum VehiculeType
{
	None = -1,
	Default,
	Upgrade_1, 
	Upgrade_2, 
	Upgrade_3, 
	Upgrade_4
}
