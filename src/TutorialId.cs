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
	/// Unlike MonkeyType, PowerupType and VehiculeType, None here is last (9), not -1.
	/// </summary>
	None
}
