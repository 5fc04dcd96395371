using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one pooled monkey or parrot. Random picks avoid repeating the last randomly generated
/// monkey, which is stored on GameManager.
/// </summary>
public class AssetsLoader_Singe : AssetsLoader
{
    public enum SingeType
    {
        Chimp = 0,
        Gorilla = 1,
        Spider = 2,
        Random = 3,
        Parrot = 4,
    }

    [Header("Assets To Spawn")]
    public SingeType mSingeType;

    [Header("Parrot minigame")]
    public int mParrotCoinMinigame = -1;
    public override void Awake()
    {
        base.Awake();

        mAssetType = AssetsType.Singe;
    }
    

    public override void SpawnAssets()
    {
        base.SpawnAssets();

        SingeType _singeType = mSingeType;
        SingeType _lastGeneratedType = GameManager.Instance.m_LastGeneratedType;
        bool _isChimpUnlocked = MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Chimp);
        bool _isGorillaUnlocked = MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Gorilla);
        // Big monkeys are Chimp and Gorilla.
        bool _isBigSingeUnlocked = _isChimpUnlocked || _isGorillaUnlocked;

        // Values beyond Parrot are treated as Random as well.
        if (mSingeType == SingeType.Random || mSingeType > SingeType.Parrot)
        {
            List<int> _singeFromEasyToHardCompletion = new List<int>();
            //Add Singes only if they are unlocked
            if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Spider))
            {
                // Spider may repeat only when no big monkey is unlocked. Once Chimp or Gorilla is
                // unlocked, a spider is skipped right after a spider.
                if ((_isBigSingeUnlocked && _lastGeneratedType != SingeType.Spider) || !_isBigSingeUnlocked)
                {
                    //if big Singe is unlocked, only spawn one after not a haven't who spawned the last one
                    //if no big singe is unlocked, you can spawn what every you want! It's the most easy here


                    for (int i = 0; i < 10; ++i) { _singeFromEasyToHardCompletion.Add((int)SingeType.Spider); }
                }
            }

            // Chimp and Gorilla are never picked twice in a row by the random path.
            if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Chimp))
            {
                if (_lastGeneratedType != SingeType.Chimp)
                {
                    //Always spawn the other than haven't spawn the last one
                    for (int i = 0; i < 10; ++i) { _singeFromEasyToHardCompletion.Add((int)SingeType.Chimp); }
                }
            }

            if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Gorilla))
            {
                if (_lastGeneratedType != SingeType.Gorilla)                {
                    //Always spawn the other than haven't spawn the last one
                    for (int i = 0; i < 10; ++i) { _singeFromEasyToHardCompletion.Add((int)SingeType.Gorilla); }
                }
            }

            // Every eligible type holds 10 entries, so the odds are equal. If all three are
            // unlocked and the last type was Chimp, the list has 20 entries and Spider and Gorilla
            // get 1/2 each. The random path never adds Parrot. With none eligible, nothing is placed.
            if (_singeFromEasyToHardCompletion.Count > 0)
                _singeType = (SingeType)_singeFromEasyToHardCompletion[UnityEngine.Random.Range(0, _singeFromEasyToHardCompletion.Count)];
            // Only random picks update the last type. Loaders with a fixed type leave it
            // unchanged.
            GameManager.Instance.m_LastGeneratedType = _singeType;



        }

        GameObject goSingeType = null;

        switch (_singeType)
        {
            case SingeType.Chimp:
                if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Chimp))
                {
                    goSingeType = PoolManager.Instance.GetObjectForType("Chimp");
                }
                break;

            case SingeType.Gorilla:
                if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Gorilla))
                {
                    goSingeType = PoolManager.Instance.GetObjectForType("Gorilla");
                }
                break;

            case SingeType.Spider:
                if (MonkeyManager.Instance.IsMonkeyUnlocked(MonkeyType.Spider))
                {
                    goSingeType = PoolManager.Instance.GetObjectForType("SpiderMonkey");
                }
                break;
            // Parrot needs no unlock and takes this loader's minigame value, which defaults to -1.
            case SingeType.Parrot:
                {
                    goSingeType = PoolManager.Instance.GetObjectForType("Parrot");
                    goSingeType.GetComponent<Parrot>().mParrotCoinMinigame = mParrotCoinMinigame;
                }
                break;
        }
        // Null when the chosen monkey is locked. Nothing is placed then.
        if (goSingeType != null)
        {
            goSingeType.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
            Vector3 vPos = transform.position;
            vPos.z = 0.0f;
            goSingeType.transform.position = vPos;
        }
    }
    
}
