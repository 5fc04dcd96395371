/*
 * Pooled distance marker: the first time an object on the Player layer enters its trigger, it
 * switches coins to Super mode, plays its WIN animation and logs a localized line to the HUD
 * window if one is open. m_Reached latches this, and PoolOnStart clears it for reuse.
 */
using TMPro;
using UnityEngine;

public class MilestoneFlag : MonoBehaviour
{
	public void PoolOnStart()
	{
		this.m_Reached = false;
	}

	public void SetDistance(int i_Distance)
	{
		this.m_DistanceLabel.text = i_Distance.ToString();
	}

	public void Reach()
	{
		Singleton<GameManager>.Instance.m_CoinManager.CurrentMode = CoinManager.Mode.Super;
		this.m_Animator.SetTrigger("WIN");
		DRAVATRO_LayerWindow.Window window = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow);
		if (window != null)
		{
			(window as HUDWindow).AddLogText(ScoreManager.ScoreType.None, Singleton<LocalizationManager>.Instance.GetString(LocID.id_Score_SuperCoin), 0f);
		}
	}

	public void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.layer == LayerMask.NameToLayer("Player") && !this.m_Reached)
		{
			this.Reach();
			this.m_Reached = true;
		}
	}

	public Animator m_Animator;

	public TextMeshPro m_DistanceLabel;

	private bool m_Reached;
}
