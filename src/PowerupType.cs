/// <summary>
/// None is -1, Landing 0, Invincible 2, CoinMultiplier 3, Magnet 4.
/// </summary>
public enum PowerupType
{
	None = -1,
	Landing,
	Invincible = 2,
	CoinMultiplier,
	Magnet
}
