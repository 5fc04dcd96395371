/*
 * Stores a base weight and a per-stage increment for each world-part id. GetWeight returns base +
 * CurrentStage × increment, or 1 for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;


public class WorldPartWeightManager : Singleton<WorldPartWeightManager>
{
    public Dictionary<int, WorldWeight> mWeightList = new Dictionary<int, WorldWeight>();

    [System.Serializable]
    public class WorldWeight
    {
        public int mWeight = 1;
        public int mStageAddedWeight;
    }


    public void AddToWeight(int _ID, int mWeight, int mAddedWeight)
    {
        // The first registration of an id wins; later calls with the same id are ignored.
        if(!mWeightList.ContainsKey(_ID))
        { 
            WorldWeight worldWeight = new WorldWeight();
            worldWeight.mWeight = mWeight;
            worldWeight.mStageAddedWeight = mAddedWeight;
            mWeightList.Add(_ID, worldWeight);
        }
    }

    public int GetWeight(int _ID)
    {
        if(!mWeightList.ContainsKey(_ID))
        { 
            return 1;
        }
        WorldWeight worldWeight = null;
        mWeightList.TryGetValue(_ID, out worldWeight);

        // E.g. weight 2, added weight 3 and stage 4 give 2 + 4 × 3 = 14.
        return worldWeight.mWeight + (Singleton<GameManager>.Instance.CurrentStage * worldWeight.mStageAddedWeight);
    }
}
