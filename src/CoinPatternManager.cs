using UnityEngine;

/// <summary>
/// Lays coin patterns and runs the parrot's coin game.
/// </summary>
public class CoinPatternManager : Singleton<CoinPatternManager>
{
    public void SpawnCoinPattern(Vector3 i_Position, int i_PatternType)
    {
        throw new System.NotImplementedException();
    }

    public void ParrotCoinGame(int i_Pattern)
    {
        throw new System.NotImplementedException();
    }

    public void EndParrotCoinGame()
    {
        throw new System.NotImplementedException();
    }
}
