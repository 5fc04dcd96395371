/*
 * Identifies each help tutorial; values count up from zero in declared order.
 */
using UnityEngine;

public enum HelpTutorialId
{
	Moving,
	Jump,
	Slide,
	FuzzyFace,
	GoldfishCoins,
	SuperMeter
}
