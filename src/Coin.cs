using RenneVan;
using UnityEngine;

/// <summary>
/// A coin on the way. The player touching it collects it, worth its value (more in super coin mode),
/// and it goes back to the pool; within the player's coin attraction distance it flies to the player.
/// </summary>
public class Coin : InteractiveElement
{
    public int m_Value = 1;
    public float m_AttractionSpeed = 40f;

    public override void Update()
    {
        base.Update();
        GameManager game = GameManager.Instance;
        if (game.GamePaused || game.GameEnded)
        {
            return;
        }

        Player player = game.m_Player;
        Vector3 target = player.m_CurrentVehicule.transform.position;
        if (Vector3.Distance(transform.position, target) < player.m_CoinAttractionDistance)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, m_AttractionSpeed * Time.deltaTime);
        }
    }

    public void OnTriggerEnter2D(Collider2D i_Collider)
    {
        if (gameObject.activeSelf && i_Collider.GetComponentInParent<Player>() != null)
        {
            GameManager game = GameManager.Instance;
            game.CollectCoin(game.m_CoinManager.CoinValue(m_Value));
            AudioManager.Instance.Play(AudioID_Global.game_coin_pickup);
            Remove();
        }
    }
}
