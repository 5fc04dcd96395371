using UnityEngine;
using DaltaZo;
using DRAVATRO_LayerWindow;

public enum TutorialId
{
	/// <summary>
	/// Values run from Jump 0 to ParrotFly 8.
	/// </summary>
	Jump, 
	Flip, 
	SpeedBoost, 
	Recover, 
	ToyBoxEnter, 
	ToyBoxBuy,
	Parrot,
	ParrotJump, 
	ParrotFly,
	/// <summary>
	/// Unlike the type enums below, None here is last (9), not -1.
	/// </summary>
	None
}

public enum MonkeyType
{
	/// <summary>
	/// None is -1, so Spider starts at 0.
	/// </summary>
	None = -1,
	Spider,
	Chimp,
	Gorilla
}

public enum PowerupType
{
	None = -1,
	Landing,
	/// <summary>
	/// Set to 2 explicitly, so 1 is unused. CoinMultiplier is 3 and Magnet 4.
	/// </summary>
	Invincible = 2,
	CoinMultiplier,
	Magnet
}

public enum VehiculeType
{
	/// <summary>
	/// None is -1, so Default is 0 and Upgrade_4 is 4.
	/// </summary>
	None = -1,
	Default,
	Upgrade_1, 
	Upgrade_2, 
	Upgrade_3, 
	Upgrade_4
}
