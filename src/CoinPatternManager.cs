using UnityEngine;

/// <summary>
/// Lays coins in the patterns of CoinPatternData: each row of a pattern from the top down, each cell
/// from the left, 1 a small coin and 2 a big one, mDistanceBetweenBox apart. During a parrot's flight
/// it lays a pattern ahead of the player every mSpawn_Timer seconds.
/// </summary>
public class CoinPatternManager : Singleton<CoinPatternManager>
{
    private static readonly string[] COINS = { "Coin_small", "Coin_big" };

    public CoinPatternData m_Data;

    private int m_ParrotPattern = -1;
    private bool m_ParrotGame = false;
    private float m_ParrotTimer = 0f;

    public override void Awake()
    {
        base.Awake();
        m_Data = Resources.Load<CoinPatternData>("CoinPatternData");
    }

    /// <summary>Lays pattern i_PatternType with its top left at i_Position; a negative type picks one at random.</summary>
    public void SpawnCoinPattern(Vector3 i_Position, int i_PatternType)
    {
        if (m_Data.m_CoinPatternList.Count == 0)
        {
            return;
        }
        int index = i_PatternType < 0 || i_PatternType >= m_Data.m_CoinPatternList.Count ? Random.Range(0, m_Data.m_CoinPatternList.Count) : i_PatternType;
        CoinPatternData.CoinPattern pattern = m_Data.m_CoinPatternList[index];

        for (int row = 0; row < pattern.m_CoinPosition.Count; row++)
        {
            for (int cell = 0; cell < pattern.m_CoinPosition[row].m_Coin.Count; cell++)
            {
                int coin = pattern.m_CoinPosition[row].m_Coin[cell];
                if (coin < 1 || coin > COINS.Length)
                {
                    continue;
                }
                GameObject tCoin = PoolManager.Instance.GetObjectForType(COINS[coin - 1], false);
                tCoin.transform.SetParent(GameManager.Instance.m_InteractiveHolder);
                tCoin.transform.position = new Vector3(i_Position.x + cell * pattern.mDistanceBetweenBox, i_Position.y - row * pattern.mDistanceBetweenBox, 0f);
            }
        }
    }

    public void ParrotCoinGame(int i_Pattern)
    {
        m_ParrotPattern = i_Pattern;
        m_ParrotGame = true;
        m_ParrotTimer = 0f;
    }

    public void EndParrotCoinGame()
    {
        m_ParrotGame = false;
    }

    private void Update()
    {
        if (!m_ParrotGame || !GameManager.Exists() || GameManager.Instance.GamePaused)
        {
            return;
        }

        m_ParrotTimer -= Time.deltaTime;
        if (m_ParrotTimer <= 0f)
        {
            m_ParrotTimer = m_Data.mSpawn_Timer;
            Vector3 player = GameManager.Instance.m_Player.transform.position;
            SpawnCoinPattern(new Vector3(player.x + m_Data.mSpawn_Distance_X_Ahead, player.y, 0f), m_ParrotPattern);
        }
    }
}
