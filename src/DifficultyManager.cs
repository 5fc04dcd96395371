using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the difficulty with the distance travelled: the difficulty is the last entry of the list whose
/// distance is reached, and OnDifficultyReached tells each new one.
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

    public List<DifficultyInfo> m_Difficulties = new List<DifficultyInfo>();

    private int m_CurrentDifficulty = -1;

    public int CurrentDifficulty
    {
        get { return m_CurrentDifficulty; }
    }

    public void UpdateDifficulty(float i_Distance)
    {
        int difficulty = m_CurrentDifficulty;
        while (difficulty + 1 < m_Difficulties.Count && i_Distance >= m_Difficulties[difficulty + 1].m_Distance)
        {
            difficulty++;
        }

        if (difficulty != m_CurrentDifficulty)
        {
            m_CurrentDifficulty = difficulty;
            if (OnDifficultyReached != null)
            {
                OnDifficultyReached(difficulty, m_Difficulties[difficulty]);
            }
        }
    }
}
