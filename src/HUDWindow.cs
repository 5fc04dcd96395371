/*
 * Runs the in-game HUD: every frame it shows the player's speed and score, and it scales a danger
 * icon by how close the boulder is to the player. Start subscribes handlers to boulder, game,
 * score, powerup and recover-tap events, and OnDestroy removes them, checking first that each
 * manager singleton still exists. Score and powerup events both feed AddLogText. AddLogText takes
 * log elements from the pool and keeps them in m_ScoreElements oldest first, and each element
 * leaves that list when its OnFinish event fires. SetupMultiplierFX runs once at start and turns
 * on the coin multiplier visual that matches the latest upgrade.
 */
using UnityEngine;
using System.Collections.Generic;
using DaltaZo;
using RenneVan;
using DRAVATRO_LayerWindow;
using DRAVATRO_GameEvent;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VoodooSauce;

public class HUDWindow : Window {
    //----------------------------------------------------------------------------
    public EventButton m_PauseButton;	// HUD Interactive objects

    public TextMeshProUGUI mDistanceDone;   // HUD distance done label
	public TextMeshProUGUI mCoinCollect;	// HUD random coin collected count
	public TextMeshProUGUI mStageLevel;		// HUD stage level label

    // Caution FX
    public GameObject m_DangerIcon;
    /// <summary>
    /// Scale the danger icon reaches when the boulder is at the player. UpdateSign interpolates
    /// from 1 up to this value as the gap closes.
    /// </summary>
    public float m_MaxDangerScale = 2.0f;

    // Log Message
    public GameObject m_ScoreLog;				// Log panel container to get created at the first element
    public ScoreLogElement m_ScoreLogElementPrefab;	// Log element prefab

    /// <summary>
    /// Kept oldest first. AddLogText appends to it and ends its first entry, and
    /// OnScoreLogElementEnd removes entries when they finish, so the list mirrors the lines on
    /// screen.
    /// </summary>
    private List<ScoreLogElement> m_ScoreElements = new List<ScoreLogElement>(); // Ordered List of score

    // Speed + Score HUD
    public GameObject mGameInfo_GO;

    public TextMeshProUGUI mSpeed_Txt;
    public TextMeshProUGUI mWorldID_Txt;
    public TextMeshProUGUI mScore_Txt;

    // FX
    [Header("FX")]
    public GameObject m_TapFX;

    /// <summary>
    /// SetupMultiplierFX activates at most one of these three, chosen by the coin multiplier
    /// upgrade index.
    /// </summary>
    public GameObject m_CoinMultiplier1;
    public GameObject m_CoinMultiplier2;
    public GameObject m_CoinMultiplier3;

    //----------------------------------------------------------------------------

    private void Start()
    {
        // Spawn and despawn show and hide the danger icon. Update rescales it while a boulder is
        // spawned.
        GameManager.Instance.m_BoulderManager.OnSpawn += EnterDangerMode;
        GameManager.Instance.m_BoulderManager.OnDespawn += ExitDangerMode;
        GameManager.Instance.OnGameEnd += OnGameEnd;

        ScoreManager.Instance.OnScore += OnScore;

        GameManager.Instance.m_Player.m_PowerupInventory.OnPowerupAdded += OnPowerup;
        GameManager.Instance.m_Player.OnRecoverAttempt += OnRecoverTap;

        // Runs once per HUD instance, so a coin multiplier upgrade made during the run is not
        // reflected until the HUD is created again.
        SetupMultiplierFX();
    }

    protected override void Update()
    {
        base.Update();

        // Speed and score info
        mSpeed_Txt.text = ((int)GameManager.Instance.m_Player.CurrentSpeed).ToString();
        mScore_Txt.text = ScoreManager.Instance.mCurrentScore.ToString();

        // UpdateSign dereferences m_Boulder, so it only runs while the boulder manager reports a
        // spawned boulder.
        if (GameManager.Instance.m_BoulderManager.Spawned)
        {
            UpdateSign();
        }

        // Hides the icon once the boulder reference is null, even if no despawn event has hidden
        // it.
        if (m_DangerIcon.activeInHierarchy && GameManager.Instance.m_BoulderManager.m_Boulder == null)
        {
            ExitDangerMode();
        }
    }

    private void OnDestroy()
    {
        // Exists is checked before Instance so unsubscribing is skipped when the manager is
        // already gone at teardown.
        if (GameManager.Exists())
        {
            GameManager.Instance.m_BoulderManager.OnSpawn -= EnterDangerMode;
            GameManager.Instance.m_BoulderManager.OnDespawn -= ExitDangerMode;
            GameManager.Instance.OnGameEnd -= OnGameEnd;

            GameManager.Instance.m_Player.m_PowerupInventory.OnPowerupAdded -= OnPowerup;
            GameManager.Instance.m_Player.OnRecoverAttempt -= OnRecoverTap;
        }

        if (ScoreManager.Exists())
        {
            ScoreManager.Instance.OnScore -= OnScore;
        }
    }

    //-------------------------------------------------------------------------

    private void SetupMultiplierFX()
    {
        // Index 0, 1 and 2 map to the first, second and third multiplier visual. Any other value,
        // such as 3, activates none of them.
        int level = PowerupManager.Instance.GetLatestUpgradePowerupIndex(PowerupType.CoinMultiplier);

        if (level == 0)
        {
            m_CoinMultiplier1.SetActive(true);
        }
        else if (level == 1)
        {
            m_CoinMultiplier2.SetActive(true);
        }
        else if (level == 2)
        {
            m_CoinMultiplier3.SetActive(true);
        }
    }

    public void OnClick_Pause()
    {
        TutorialPopup tutorial = WindowManager.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup;
        if (tutorial == null) // don't allow pausing if tutorial popup is on
        {
            WindowManager.Instance.AddWindow(WindowID.ID.PausePopup, null);
            MessageManager.Broadcast(MessageIDs.MSG_Pause, true);

            // The HUD hides itself while paused. OnBackButton requires activeSelf, so a second
            // back press does not open another pause popup.
            this.gameObject.SetActive(false);
        }
    }

    private void UpdateSign()
    {
        float boulderPosition = GameManager.Instance.m_BoulderManager.m_Boulder.transform.position.x;
        float playerPosition = GameManager.Instance.m_Player.transform.position.x;
        float totalDistance = GameManager.Instance.m_BoulderManager.m_RespawnOffsetX;

        // Positive while the player is ahead of the boulder along x.
        float distance = playerPosition - boulderPosition;
        // Worked example with totalDistance 20 and m_MaxDangerScale 2: a distance of 5 gives
        // percentage 0.75 and scale 1.75. A distance of 30 is clamped to 20, which gives
        // percentage 0 and scale 1.
        float closestDistance = Mathf.Min(totalDistance, distance);

        float percentage = 1 - (closestDistance / totalDistance);
        float scale = 1.0f + (m_MaxDangerScale - 1) * percentage;

        m_DangerIcon.transform.localScale = new Vector3(scale, scale, 1.0f);
    }

    // Show count of current stage
    public void UpdateStageInfo()
    {
        mDistanceDone.text = ((int)GameManager.Instance.DistanceDone).ToString();
    }

    public void UpdateCoin()
    {
        mCoinCollect.text = GameManager.Instance.CoinsCollected.ToString();
    }

    public void EnterDangerMode()
    {
        m_DangerIcon.SetActive(true);
    }

    public void ExitDangerMode()
    {
        m_DangerIcon.SetActive(false);
    }

    //-------------------------------------------------------------------------

    private ScoreLogElement GetScoreLogElement(ScoreManager.ScoreType i_Type)
    {
        foreach (ScoreLogElement elem in m_ScoreElements)
        {
            if (elem.m_Type == i_Type)
            {
                return elem;
            }
        }

        return null;
    }

    private void OnScore(ScoreManager.ScoreType i_ID, string i_Label, int i_Score, bool i_ShowInHUD)
    {
        if (i_ShowInHUD == true)
        {
            // A BackflipMonkey score is only logged while the vehicle carries at least one monkey.
            // All other score types pass this check.
            if (i_ID != ScoreManager.ScoreType.BackflipMonkey || GameManager.Instance.m_Player.m_CurrentVehicule.CarriedMonkeysCount > 0)
            {
                i_Label = Singleton<LocalizationManager>.Instance.GetString(i_Label);

                ScoreLogElement itemAdded = null;
                // Only PerMonkeyCollect merges into a line that is already shown. For example, a
                // line showing 50 plus a new 10 replays showing 60.
                if (i_ID == ScoreManager.ScoreType.PerMonkeyCollect)
                {
                    itemAdded = GetScoreLogElement(ScoreManager.ScoreType.PerMonkeyCollect);
                }

                if (itemAdded != null)
                {
                    itemAdded.PlayNOFX(i_ID, i_Label, i_Score + itemAdded.m_Score);
                }
                else
                {
                    AddLogText(i_ID, i_Label, i_Score);
                }

                AudioManager.Instance.Play(AudioID_Global.game_trick_scorepoints);
            }
        }
    }

    private void OnScoreLogElementEnd(ScoreLogElement i_Element)
    {
        // Keeps the list in step with the live elements so the three-line cap in AddLogText counts
        // correctly.
        m_ScoreElements.Remove(i_Element);
    }

    private void OnPowerup(Powerup i_Powerup)
    {
        // The landing boost, granted on every landing, produces no log line.
        if (i_Powerup.m_UniqueName != PowerupType.Landing)
        {
            // The log text comes from the latest upgrade level's data for this powerup type.
            ToyBoxData.PowerupData data = PowerupManager.Instance.GetLatestUpgradeData(i_Powerup.m_UniqueName);

            string label = Singleton<LocalizationManager>.Instance.GetString(data.m_CollectText);
            // A score of 0 makes AddLogText use the PlayNOFX overload that takes no score, so the
            // line shows the text only.
            AddLogText(ScoreManager.ScoreType.Powerup, label, 0);
        }
    }

    public void AddLogText(ScoreManager.ScoreType i_Type, string i_Text, float i_Score)
    {
        GameObject obj = PoolManager.Instance.GetObjectForType(m_ScoreLogElementPrefab.name, false);
        ScoreLogElement element = obj.GetComponent<ScoreLogElement>();

        if (i_Score != 0)
        {
            element.PlayNOFX(i_Type, i_Text, i_Score);
        }
        else
        {
            element.PlayNOFX(i_Type, i_Text);
        }

        element.transform.SetParent(m_ScoreLog.transform);
        // SetParent keeps the world transform by default, which can change the local scale under
        // the log container. Resetting it keeps every line the same size.
        element.transform.localScale = Vector3.one;

        element.OnFinish += OnScoreLogElementEnd;
        m_ScoreElements.Add(element);

        // Caps the log at three lines. When a fourth arrives, the oldest is told to End, and it
        // leaves the list when its OnFinish fires.
        if( m_ScoreElements.Count > 3 )
        {
            m_ScoreElements[0].End();
        }
    }

    private void OnRecoverTap(PointerEventData i_Data)
    {
        Camera mainCamera = GameManager.Instance.m_Camera.m_Camera;
        // The z value of 6 places the tap point 6 units in front of the camera, so the effect
        // appears at that depth under the finger.
        Vector3 target = mainCamera.ScreenToWorldPoint(new Vector3(i_Data.position.x, i_Data.position.y, 6.0f));

        if (m_TapFX != null)
        {
            GameObject obj = PoolManager.Instance.GetObjectForType(m_TapFX.name, false);
            obj.transform.SetParent(this.transform);
            obj.transform.position = target;
        }
    }

    //---------------------------------------------------

    // called when the boulder enters the screen too close
    public void OnDangerIconPulse()
    {
        AudioManager.Instance.Play(AudioID_Global.game_dangermode_triggered);
    }

    //---------------------------------------------------

    void OnGameEnd()
    {

    }

    //---------------------------------------------------

    public override bool OnBackButton()
    {
        // Pauses only during a running, unpaused, unended game while the HUD is visible. Otherwise
        // it returns false, reporting the press as not handled.
        if( GameManager.Instance.GameStart && !GameManager.Instance.GamePaused && !GameManager.Instance.GameEnded && gameObject.activeSelf)
        {
            OnClick_Pause();
            return true;
        }

        return false;
    }

}
