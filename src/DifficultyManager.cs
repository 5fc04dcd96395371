using UnityEngine;

/// <summary>
/// Raises the difficulty with the distance travelled.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    [System.Serializable]
    public class DifficultyInfo
    {
        public float m_Distance;
        public float m_BoulderSpeedFactor = 1f;
        public float m_GhostSpeedFactor = 1f;
    }

    public delegate void OnDifficultyReachedEvent(int i_Difficulty, DifficultyInfo i_Info);
    public OnDifficultyReachedEvent OnDifficultyReached;

    public void UpdateDifficulty(float i_Distance)
    {
        throw new System.NotImplementedException();
    }
}
