using UnityEngine;

// This class must match the order exactly of badges list in "BadgeList.asset".
public class BadgeID
{
    /// <summary>
    /// Saved progress and text keys follow list position in m_Badges. Reordering or inserting
    /// entries moves saved values and texts onto other badges.
    /// </summary>
    public enum ID
    {
        ListOff = 0,
        SmoothOperator,
        FlippingGood,
        Spelunker,
        PowerfulRide,
        AllGearedUp,
        PiscesOfCake,
        AerialCash,
        ChallengeAccepted,
        ShoppinSpree,
        GoCommando,
        ElusiveFish,
        CoinsFlying,
        AllAboard,
        FullyEquipped,
        MagneticPower,
        RunAway,
        PoorFish,
        MileHighClub,
        MonkeyFree,
    };
}
