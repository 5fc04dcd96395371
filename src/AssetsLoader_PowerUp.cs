/*
 * Places a pooled power-up at this marker on SpawnAssets. A fixed inspector type maps to one pool
 * key, while Random draws only among power-ups whose latest upgrade data is marked as included in
 * the build. Each pick is checked against that flag again before a pool object is taken, so an
 * excluded or unmatched type places nothing. A placed power-up is parented under the interactive
 * holder with this marker's rotation at z 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetsLoader_PowerUp : AssetsLoader
{
    public enum PowerUpType
    {
        CoinMagnet = 1,
        Invincibility = 2,
        Multiplier = 3,
        Random = 4,

    }


    [Header("Assets To Spawn")]
    public PowerUpType mPowerUpType;

    public override void Awake()
    {
        base.Awake();

        mAssetType = AssetsType.PowerUp;
    }

    public override void SpawnAssets()
    {
        base.SpawnAssets();
        // The draw goes into a local copy, so the inspector field keeps Random and each later
        // spawn draws afresh.
        PowerUpType _powerUpType = mPowerUpType;
        // Each power-up included in the build adds 10 entries holding its enum value, so included
        // types are equally likely. With two included, the list has 20 entries and each has 1/2
        // odds.
        if (mPowerUpType == PowerUpType.Random)
        {
            // Filled in CoinMagnet, Invincibility, Multiplier order, but the order does not change
            // the odds because each entry is equally likely.
            List<int> _powerUpFromEasyToHardCompletion = new List<int>();
            //Add Powerups only if there in the configuration
            if(Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.Magnet).m_IncludeInBuild)
                for (int i = 0; i < 10; ++i) { _powerUpFromEasyToHardCompletion.Add((int)PowerUpType.CoinMagnet); }
            if(Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.Invincible).m_IncludeInBuild)
                for (int i = 0; i < 10; ++i) { _powerUpFromEasyToHardCompletion.Add((int)PowerUpType.Invincibility); }
            if(Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.CoinMultiplier).m_IncludeInBuild)
                for (int i = 0; i < 10; ++i) { _powerUpFromEasyToHardCompletion.Add((int)PowerUpType.Multiplier); }

            // Range excludes its maximum, so the index stays within 0..Count-1. With none included,
            // nothing is placed.
            if (_powerUpFromEasyToHardCompletion.Count > 0)
                _powerUpType = (PowerUpType)_powerUpFromEasyToHardCompletion[UnityEngine.Random.Range(0, _powerUpFromEasyToHardCompletion.Count)];
        }

        GameObject goPowerUp = null;

        // If the Random draw found nothing, the type is still Random, no case matches and
        // goPowerUp stays null.
        switch (_powerUpType)
        {
            case PowerUpType.CoinMagnet:
                ToyBoxData.PowerupData _magnet = Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.Magnet);
                if(_magnet.m_IncludeInBuild)
                    goPowerUp = PoolManager.Instance.GetObjectForType("PowerUp_Magnet");
                break;

            case PowerUpType.Invincibility:
                ToyBoxData.PowerupData _invicible = Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.Invincible);
                if (_invicible.m_IncludeInBuild)
                    goPowerUp = PoolManager.Instance.GetObjectForType("PowerUp_Invincibility");
                break;

            case PowerUpType.Multiplier:
                ToyBoxData.PowerupData _multiplier = Singleton<PowerupManager>.Instance.GetLatestUpgradeData(PowerupType.CoinMultiplier);
                if (_multiplier.m_IncludeInBuild)
                    goPowerUp = PoolManager.Instance.GetObjectForType("PowerUp_MultiplierCoin");
                break;
        }
        // Null when the type is excluded from the build or no case matched, and then nothing is
        // positioned.
        if (goPowerUp != null)
        {
            goPowerUp.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
            goPowerUp.transform.rotation = transform.rotation;
            Vector3 vPos = transform.position;
            vPos.z = 0.0f;
            goPowerUp.transform.position = vPos;
        }
    }
}
