/*
 * Runs one play session from the intro to the results. Awake switches the audio to in-game, and
 * Start either waits for the loading window to close or starts the intro at once. The intro steps
 * are chained with name-based Invoke delays until SetGame begins the run. During the run,
 * DistanceTravel adds up distance and feeds the score, stage, challenges and badges, and
 * RollBackLevel shifts the registered transforms and notifies listeners. EndGame either offers a
 * paid second chance, when profile plus run coins cover the current cost, or goes to
 * EndGameForReal, which raises OnGameEnd and shows results two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : Singleton<GameManager>
{
	/// <summary>
	/// Signature for rollback listeners; they receive the same x and y amounts that RollBackLevel
	/// subtracts from the registered transforms.
	/// </summary>
	public delegate void Callback(float amountX, float amountY);

	public delegate void OnGameEndEvent();
	public delegate void OnGameIntroEvent();
	public delegate void OnGameStartEvent();

	public LayerMask LAYER_GROUND;
	public LayerMask LAYER_OBSTACLE_GROUND_MASK;
	public LayerMask LAYER_SECOND_GROUND_MASK;
	public LayerMask LAYER_UNDER_GROUND_MASK;
    public int LAYER_PLAYER = 13;
    public int LAYER_OBSTACLE_GROUND = 16;
    public int LAYER_SECOND_GROUND = 22;
    public int LAYER_UNDER_GROUND = 23;

    [HideInInspector]
    public string m_MainWorldPartName = "WorldPart_";

    /// <summary>
    /// Best distance of the current level, read in Awake; when it is zero the new-record check in
    /// DistanceTravel never fires.
    /// </summary>
    private int mBestDistance;
    /// <summary>
    /// Set the first time the run passes mBestDistance, so NewRecord is raised at most once per
    /// session.
    /// </summary>
    private bool mBeatDistance = false;

    [Header("Linked Object")]
    public GameController m_Controller;
    public Player m_Player;
    public GameCamera m_Camera;
    public Transform m_InteractiveHolder;
    public UnityEngine.Audio.AudioMixer m_AudioMixer;

    public WorldPart m_StartWorldPart;
    public ParalaxStage m_MushroomParalax;

    public DifficultyManager m_DifficultyManager;
    public CoinManager m_CoinManager;

    /// <summary>
    /// Multicast listeners invoked by RollBackLevel after the transforms in m_RollbackTr have been
    /// moved; Start adds the player's handler.
    /// </summary>
    public Callback m_RollbackCallbacks;
    /// <summary>
    /// Transforms moved directly by RollBackLevel; Start appends the player transform and the
    /// interactive holder to whatever the inspector supplies.
    /// </summary>
    public List<Transform> m_RollbackTr;

    public HUDWindow m_HUDWindow;
    public ChallengePopup m_ChallengePopup;
    public BoulderManager m_BoulderManager;

    [HideInInspector]
    public float m_CoinMultiplier = 1.0f;

    public int m_SaveMeCost = 100;
    public int m_SaveMeCostIncrement = 50;
    /// <summary>
    /// Revive price for this session: Awake sets it to m_SaveMeCost, and each accepted revive adds
    /// m_SaveMeCostIncrement, e.g. 100, then 150, then 200.
    /// </summary>
    private int m_CurrentSaveMeCost;

    /// <summary>
    /// Advances only while the run has started, is not paused and has not ended; see Update.
    /// </summary>
    private float m_GameTimer;

    public AssetsLoader_Singe.SingeType m_LastGeneratedType = AssetsLoader_Singe.SingeType.Parrot;

    /// <summary>
    /// Snapshot restored when unpausing; OnPlayerCave swaps it between the normal and cave
    /// snapshots.
    /// </summary>
    private UnityEngine.Audio.AudioMixerSnapshot m_CurrentIngameSnapshot;

    [Header("Day Cycle")]
    public Material m_DayGroundMaterial;
    public Material m_DayFillMaterial;
    public Material m_DayVineMaterial;

    public Material m_NightGroundMaterial;
    public Material m_NightFillMaterial;
    public Material m_NightVineMaterial;

    [Header("Mixer")]
    public UnityEngine.Audio.AudioMixerSnapshot m_IngameSnapshot;
    public UnityEngine.Audio.AudioMixerSnapshot m_IngameCaveSnapshot;
    public UnityEngine.Audio.AudioMixerSnapshot m_IngamePauseSnapshot;
    public UnityEngine.Audio.AudioMixerSnapshot m_ResultSnapshot;
    public UnityEngine.Audio.AudioMixerSnapshot m_MenuSnapshot;

    [HideInInspector]
    public bool m_AskingForSecondChance = false;

    /// <summary>
    /// Next distance at which ScoreManager.IntervalReached fires; it moves forward by one interval
    /// each time it is crossed.
    /// </summary>
    private float m_DistanceForScoreBonus;
    private GroogySwimmington m_GroogySwimmington;

    private bool m_FingerCheatActivated = false;

    private float mDistanceDone;
    public float DistanceDone { get { return mDistanceDone; } }
    private int mCurrentStage;
    public int CurrentStage { get { return mCurrentStage; } }
    private int mCoins;
    public int CoinsCollected { get { return mCoins; } }

    /// <summary>
    /// Starts true; StartIntro, OpenChallengePopup and SetGame write the field directly, so those
    /// changes do not switch mixer snapshots.
    /// </summary>
    private bool mGamePaused = true;
    private bool mIntroStart;
    public bool IntroStart { get { return mIntroStart; } }
    private bool mGameStart = false;
    public bool GameStart { get { return mGameStart; } }
    public bool GamePaused
    {
        get { return mGamePaused; }
        // Once the game has ended, only the flag changes; otherwise true moves to the pause
        // snapshot and false returns to m_CurrentIngameSnapshot.
        set
        {
            mGamePaused = value;

            if (!GameEnded)
            {
                if (value)
                {
                    m_IngamePauseSnapshot.TransitionTo(0.01f);
                }
                else
                {
                    m_CurrentIngameSnapshot.TransitionTo(0.01f);
                }
            }
        }
    }

    private bool mGameEnded;
    public bool GameEnded
    {
        get { return mGameEnded; }
    }

    /// <summary>
    /// All three events use the OnGameStartEvent delegate type; they are raised by StartIntro,
    /// SetGame and EndGameForReal.
    /// </summary>
    public OnGameStartEvent OnIntroStart;
    public OnGameStartEvent OnGameStart;
    public OnGameStartEvent OnGameEnd;

    public float GameTime
    {
        get { return m_GameTimer; }
    }

    public override void Awake()
    {
        base.Awake();
        if(Singleton<RenneVan.AudioManager>.Instance.IsPlaying(RenneVan.AudioID_Global.mu_menu))
        {
            Singleton<RenneVan.AudioManager>.Instance.Stop(RenneVan.AudioID_Global.mu_menu);
        }

        m_IngameSnapshot.TransitionTo(0.01f);
        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.mus_game, null);
        m_CurrentIngameSnapshot = m_IngameSnapshot;
        // The revive price resets to the base cost at the start of each session.
        m_CurrentSaveMeCost = m_SaveMeCost;

        Singleton<ChallengesManager>.Instance.ResetChallenges();

        // In test mode the stage is fixed here, and DistanceTravel then leaves mCurrentStage
        // unchanged.
        if(DataManager.TestStage)
            mCurrentStage = DataManager.StageTest;

        mBestDistance = Singleton<ProgressionManager>.Instance.GetLevelInfo(Singleton<ProgressionManager>.Instance.m_CurrentLevel).m_BestDistance;
    }

    /// <summary>
    /// Registers the rollback targets and event subscriptions before the intro can begin. If a
    /// loading window exists, the intro waits for its OnClosed event.
    /// </summary>
    void Start()
    {
        m_DistanceForScoreBonus = Singleton<ScoreManager>.Instance.m_DistanceInterval;

        //Add player x and y as rollback
        m_RollbackTr.Add(m_Player.m_Transform);
        m_RollbackTr.Add(m_InteractiveHolder);

        //And the Player
        m_RollbackCallbacks += m_Player.OnRollback;
        m_Player.OnCave += OnPlayerCave;

        Singleton<BadgeManager>.Instance.OnBadgeUnlocked += OnBadgeUnlocked;

        SetDayCycle();

        m_DifficultyManager.OnDifficultyReached += m_BoulderManager.OnDifficultyChange;

        LoadingWindow loading = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.LoadingWindow) as LoadingWindow;
        if(loading != null)
            loading.OnClosed += OnLoadingClosed;
        else StartIntro();
    }

    /// <summary>
    /// Unsubscribes before starting, so a later close of the same window cannot start the intro a
    /// second time.
    /// </summary>
    void OnLoadingClosed()
    {
        LoadingWindow loading = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.LoadingWindow) as LoadingWindow;
        if(loading != null)
            loading.OnClosed -= OnLoadingClosed;

        StartIntro();
    }

    /// <summary>
    /// Unpauses without touching the mixer and leaves mGameStart false, so the timer and distance
    /// stay at zero until SetGame.
    /// </summary>
    public void StartIntro()
    {
        mGamePaused = false;
        mIntroStart = true;

        //intro
        m_Camera.StartIntro();

        if (OnIntroStart != null)
            OnIntroStart();

        Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_boulder_rolls, null);
    }

    /// <summary>
    /// Freezes the player's physics by making the rigidbody kinematic, then triggers the vehicle's
    /// panic one second later. The delayed call is found by its method name, so renaming
    /// ExtendIntro silently breaks it.
    /// </summary>
    public void IntroBoulderDone()
    {
        m_Player.m_CurrentVehicule.OnIntro();
        m_Player.m_Rigidbody.isKinematic = true;
        Invoke("ExtendIntro", 1f);
    }

    public void ExtendIntro()
    {
        m_Player.m_CurrentVehicule.Panic();
    }

    /// <summary>
    /// Opens the challenge popup one second later, again through a name-based Invoke.
    /// </summary>
    public void IntroAnimationDone()
    {
        Invoke("OpenChallengePopup", 1.0f);
    }

    /// <summary>
    /// Pauses through the field, fetches the challenge popup or creates it if missing, and puts the
    /// player in the SLIDE state. Setting isKinematic back to false undoes the freeze from
    /// IntroBoulderDone.
    /// </summary>
    public void OpenChallengePopup()
    {
        mGamePaused = true;
        m_ChallengePopup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.ChallengePopup) as ChallengePopup;
        if(m_ChallengePopup == null)
        {
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.ChallengePopup, null);
            m_ChallengePopup = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.ChallengePopup) as ChallengePopup;
        }
        m_Player.m_SM.SetState((int)Player.States.SLIDE);
        m_Player.m_CurrentVehicule.SetAnimationSpeed(1f, true);
        m_Player.m_CurrentVehicule.SetIdleAnimation();
        m_Player.m_Rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Picks the cave or normal snapshot and stores it as the one to return to after unpausing; the
    /// 0.5 s transition runs even while paused.
    /// </summary>
    void OnPlayerCave(bool i_InCave)
    {
        if(i_InCave)
            m_CurrentIngameSnapshot = m_IngameCaveSnapshot;
        else
            m_CurrentIngameSnapshot = m_IngameSnapshot;

        // smooth transition
        m_CurrentIngameSnapshot.TransitionTo(0.5f);
    }

    void Update()
    {
        if (mGameStart && !mGamePaused && !mGameEnded)
        {
            m_GameTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Difficulty is fed the distance every frame, including before the run starts, when the
    /// distance is still zero.
    /// </summary>
    void LateUpdate()
    {
        m_DifficultyManager.UpdateDifficulty(DistanceDone);
    }

    /// <summary>
    /// Undoes the subscriptions made in Start; the badge manager is checked with Exists before it
    /// is accessed during teardown.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_DifficultyManager.OnDifficultyReached -= m_BoulderManager.OnDifficultyChange;

        if (Singleton<BadgeManager>.Exists())
            Singleton<BadgeManager>.Instance.OnBadgeUnlocked -= OnBadgeUnlocked;

        m_Player.OnCave -= OnPlayerCave;
    }
    
    /// <summary>
    /// On quit, only the first active challenge is checked. If it is complete, its reward is
    /// credited to the profile, marked collected and saved.
    /// </summary>
    void OnApplicationQuit()
    {
        if(Singleton<ChallengesManager>.Instance.m_ActiveChallenges.Count > 0)
        {
            var challenge = Singleton<ChallengesManager>.Instance.m_ActiveChallenges[0];
            if(challenge.ProgressPercent >= 1.0f)
            {
                Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins += challenge.m_CoinReward;
                challenge.CollectReward();
                Singleton<ChallengesManager>.Instance.RewardCollected(challenge, false);

                Singleton<SaveGameManager>.Instance.SaveAllData();
            }
        }
    }
    
    /// <summary>
    /// Starts the run proper: enables timing and distance, and starts the score and badge tracking.
    /// If a boulder is already present, it puts the HUD into danger mode, then raises OnGameStart.
    /// </summary>
    public void SetGame()
    {
        // assign hud reference
        m_HUDWindow = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;

        mGameStart = true;
        mGamePaused = false;
        Singleton<ScoreManager>.Instance.StartLevel();
        Singleton<BadgeManager>.Instance.StartNewGame();

        // Adding zero refreshes the coin display, or caches the HUD if it was not found above.
        AddCoins(0);

        if(m_BoulderManager.m_Boulder != null && m_HUDWindow != null)
            m_HUDWindow.EnterDangerMode();

        if (OnGameStart != null)
            OnGameStart();
    }

    public void AddCallback(Callback _callback)
    {
        m_RollbackCallbacks += _callback;
    }

    public void RemoveCallback(Callback _callback)
    {
        m_RollbackCallbacks -= _callback;
    }

    /// <summary>
    /// Ignored until SetGame. Worked example for the score interval: with an interval of 100 and
    /// the threshold at 100, a jump from 90 to 250 fires IntervalReached once and moves the
    /// threshold to 200, so the next call fires again.
    /// </summary>
    public void DistanceTravel(float mAmount)
    {
        if (!GameStart) return;

        mDistanceDone += mAmount;

        if(mDistanceDone >= m_DistanceForScoreBonus)
        {
            Singleton<ScoreManager>.Instance.IntervalReached();
            m_DistanceForScoreBonus += Singleton<ScoreManager>.Instance.m_DistanceInterval;
        }

        // Is the player beat his max distance
        if (mDistanceDone >= mBestDistance && mBestDistance > 0 && !mBeatDistance)
        {
            mBeatDistance = true;

            // Show NEW BEST PICKUP
            Singleton<ScoreManager>.Instance.NewRecord();
        }

        if (!DataManager.TestStage)
        {
            // Advances at most one stage per call; see GetDifficultyReached.
            mCurrentStage = GetDifficultyReached(mDistanceDone);
        }

        // When the HUD is not cached, this call only fetches it, so the stage display updates on a
        // later call.
        if(m_HUDWindow != null)
            m_HUDWindow.UpdateStageInfo();
        else
            m_HUDWindow = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;

        // badge
        Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.TravelDistance, (int)mDistanceDone);

        // Badges receive the distance of this step, not the running total.
        Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.SmoothOperator, mAmount);
        Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.ElusiveFish, mAmount);
        Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.PoorFish, mAmount);
        Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.MonkeyFree, mAmount);
        // Spelunker counts only on the Night level while the player is in a cave.
        if(Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night && m_Player.InCave)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.Spelunker, mAmount);

        if(m_Player.m_PowerupInventory.GetPowerupByName(PowerupType.Invincible) != null)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.GoCommando, mAmount);

        // monkey count
        if(m_Player.m_CurrentVehicule.CarriedMonkeysCount == 4)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.AllAboard, mAmount);

        // MileHighClub counts distance only while the player's state machine is in FLY.
        if(m_Player.m_SM.CurrentState == (int)Player.States.FLY)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.MileHighClub, mAmount);
    }

    /// <summary>
    /// Returns the current stage, or the next one if its distance is reached, and never goes lower.
    /// Example: at stage 2, with stage 3 needing 1000, a distance of 1200 returns 3. The last index
    /// of m_StageDifficulty is the ceiling.
    /// </summary>
    int GetDifficultyReached(float i_Distance)
    {
        int difficulty = mCurrentStage;
        int nextDiff = mCurrentStage + 1;
        if (nextDiff < LevelManager.Instance.m_StageDifficulty.Count && i_Distance >= LevelManager.Instance.m_StageDifficulty[nextDiff].m_DistanceToAchieve)
        {
            difficulty = nextDiff;
        }

        return difficulty;
    }

    /// <summary>
    /// Shifts every registered transform back by the given amounts, leaving z unchanged, then
    /// passes the same amounts to the callbacks. Example: (1050, 20) with amounts (1000, 0) becomes
    /// (50, 20).
    /// </summary>
    public void RollBackLevel(float Amount_x, float Amount_y)
    {
        for (int i = 0; i < m_RollbackTr.Count; ++i)
        {
            Vector3 newPos = m_RollbackTr[i].position;
            newPos.x -= Amount_x;
            newPos.y -= Amount_y;
            m_RollbackTr[i].position = newPos;
        }

        if (m_RollbackCallbacks != null)
        {
            m_RollbackCallbacks(Amount_x, Amount_y);
        }
    }

    public void CollectCoin(int i_CoinValue)
    {
        // The cast truncates: a multiplier of 1.5 and a value of 3 give 4, and that truncated
        // amount is also used for the challenge and badges.
        int coins = (int)(m_CoinMultiplier * i_CoinValue);

        AddCoins(coins);

        // challenge
        Singleton<ChallengesManager>.Instance.SetChallenges(ChallengesManager.ChallengesType.CoinCollected, coins);
        // score
        Singleton<ScoreManager>.Instance.CollectCoin();
        // PoorFish is reset on every coin, while DistanceTravel notifies it with distance.
        Singleton<BadgeManager>.Instance.NotifyReset(BadgeID.ID.PoorFish);
        Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.CoinsFlying, coins);
        if(m_Player.m_SM.CurrentState == (int)Player.States.FLY)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.AerialCash, coins);

        if(m_Player.m_PowerupInventory.GetPowerupByName(PowerupType.Magnet) != null)
            Singleton<BadgeManager>.Instance.Notify(BadgeID.ID.MagneticPower, coins);
    }

    /// <summary>
    /// Adds to the run's coin count and refreshes the HUD. If the HUD is not cached, it is fetched
    /// instead and the display updates on a later call.
    /// </summary>
    public void AddCoins(int i_Coins)
    {
        mCoins += i_Coins;

        if (m_HUDWindow != null)
            m_HUDWindow.UpdateCoin();
        else
            m_HUDWindow = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
    }

    /// <summary>
    /// Ends the run only while the player is grounded and at or left of the boulder's x position.
    /// </summary>
    public void EndGameIfBehind()
    {
        if (m_BoulderManager != null && m_BoulderManager.m_Boulder != null && m_Player.Grounded)
        {
            if (m_Player.transform.position.x <= m_BoulderManager.m_Boulder.transform.position.x)
                EndGame();
        }
    }

    /// <summary>
    /// Spawns the explosion, blocks further EndGame calls through the flag, hides the boulder and
    /// opens the offer 1.5 seconds later.
    /// </summary>
    void GiveSecondChance()
    {
        GameObject fx = Instantiate(m_Player.m_ExplosionFX);
        fx.transform.position = m_Player.transform.position;

        m_AskingForSecondChance = true;
        m_Camera.ExitDanger();
        m_BoulderManager.m_Boulder.gameObject.SetActive(false);
        Invoke("SecondChancePopup", 1.5f);
    }

    void SecondChancePopup()
    {
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.SaveMePopup, null);
        SaveMePopup popup = (SaveMePopup)Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.SaveMePopup);
        // The "{0}" token in the localized message is replaced with the current revive price.
        popup.SetInfoPopup(Singleton<LocalizationManager>.Instance.GetString(LocID.id_HUD_SaveMe_Title), Singleton<LocalizationManager>.Instance.GetString(LocID.id_HUD_SaveMe_Message).Replace("{0}", m_CurrentSaveMeCost.ToString()));
        
        popup.callback_Accept += OnSecondChanceAccept;
        popup.callback_Cancel += OnSecondChanceRefuse;
    }

    /// <summary>
    /// Starts the revival animation; when its OnRevive event fires, OnReviveAnimationFinish
    /// completes the revive.
    /// </summary>
    void OnSecondChanceAccept()
    {
        m_GroogySwimmington.Revive();
        m_GroogySwimmington.OnRevive += OnReviveAnimationFinish;
        Singleton<RenneVan.AudioManager>.Instance.Stop(RenneVan.AudioID_Global.game_boulder_explosion);
    }

    void OnReviveAnimationFinish()
    {
        // Unsubscribes first, so this handler runs only once for each revive.
        m_GroogySwimmington.OnRevive -= OnReviveAnimationFinish;

        m_BoulderManager.m_Boulder.gameObject.SetActive(true);

        // add countdown
        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.CountdownPopup, null);

        // The price comes from the run's coins first and from the profile for the rest. With a
        // cost of 150: 100 run coins give 100 and 50, while 200 run coins give 150 and 0. EndGame
        // makes the offer only when both together cover the cost.
        int paidFromRun = Mathf.Min(CoinsCollected, m_CurrentSaveMeCost);
        int paidFromProfile = m_CurrentSaveMeCost - paidFromRun;
       
        mCoins -= paidFromRun;
        Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins -= paidFromProfile;
        AddCoins(0);

        m_BoulderManager.OnSecondChance();
		
        // reset player
        m_Player.gameObject.SetActive(true);
        // Puts the driver back in the seat, undoing the detach done in EndGame.
        m_Player.m_CurrentVehicule.Driver.transform.SetParent(m_Player.m_CurrentVehicule.m_DriverSeat.transform);
        m_Player.m_CurrentVehicule.Driver.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_Player.m_CurrentVehicule.Driver.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);

        GameObject fx = Instantiate(m_Player.m_ExplosionFX);
        fx.transform.position = m_Player.transform.position;
        
        // pool groogy
        Singleton<PoolManager>.Instance.PoolObject(m_GroogySwimmington.gameObject);

        m_Player.OnSecondChance();
        m_AskingForSecondChance = false;
        // Each accepted revive makes the next one dearer by the increment.
        m_CurrentSaveMeCost += m_SaveMeCostIncrement;

        // Set through the property rather than the field, so the pause mixer snapshot is applied.
        GamePaused = true;
    }

    /// <summary>
    /// Unpausing through the property restores the in-game snapshot because the game has not ended
    /// yet. The flag is cleared only after EndGameForReal, so that method still skips its second
    /// explosion effect.
    /// </summary>
    void OnSecondChanceRefuse()
    {
        GamePaused = false;
        EndGameForReal();
        m_AskingForSecondChance = false;
    }

    /// <summary>
    /// Does nothing if the game already ended or a second-chance offer is pending. Otherwise it
    /// hides the HUD, strips the powerups, and throws the driver out of the vehicle. It then swaps
    /// the hidden player for a pooled groggy character, which is tinted 1 in caves and 0 elsewhere.
    /// </summary>
    public void EndGame()
    {
        if (!mGameEnded && !m_AskingForSecondChance)
        {
            // hide...
            if(m_HUDWindow != null)
                m_HUDWindow.gameObject.SetActive(false);

            m_Player.m_PowerupInventory.RemoveAllPowerup();

            // The offset is applied while still parented, so it is relative to the seat before the
            // driver is detached.
            m_Player.m_CurrentVehicule.Driver.transform.localPosition = new Vector3(0f, 50f, 0f);
            m_Player.m_CurrentVehicule.Driver.transform.SetParent(null);
            m_Player.m_CurrentVehicule.RemoveAllMonkeyFromCart(true);
            m_Player.m_CurrentVehicule.SetIdleAnimation();
            m_Player.gameObject.SetActive(false);

            //groggy
            m_Player.SmoothFaceSlope(180f);
            m_GroogySwimmington = Singleton<PoolManager>.Instance.GetObjectForType("GroogySwimmington", false).GetComponent<GroogySwimmington>();
            m_GroogySwimmington.m_ChaSwimmington.gameObject.SetActive(true);
            float tint = 0f;
            if (m_Player.InCave)
            {
                tint = 1f;
            }
            m_GroogySwimmington.m_ChaSwimmington.GetComponent<Swimmington>().SetTint(tint);

            Vector3 playerPos = m_Player.m_Transform.position;
            Vector3 groggyPos = playerPos;

            // Casts 200 units straight down against the four ground layers. On a hit, the groggy
            // sits 1 unit above the ground and the player half its size plus 0.1 above; on a miss,
            // both keep the player's position.
            int layerMask = LayerMask.GetMask("Ground", "Obstacle_Ground", "Second_Ground", "Under_Ground");
            RaycastHit2D hit = Physics2D.Raycast(playerPos, Vector2.down, 200.0f, layerMask);

            if (hit.collider != null)
            {
                groggyPos.y = hit.point.y + 1.0f;
                playerPos.y = hit.point.y + m_Player.m_Size / 2.0f + 0.1f;
            }

            m_GroogySwimmington.m_Transform.localEulerAngles = m_Player.m_Transform.localEulerAngles;
            m_GroogySwimmington.m_Transform.position = groggyPos;
            m_Player.m_Transform.position = playerPos;

            m_Camera.ExitDanger();

            //sound monkey crash
            Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.game_boulder_explosion, null);

            // Eligibility counts both coin pools: profile 80 plus run 30 against a cost of 100
            // gives 110, so the offer is made.
            int totalCoins = Singleton<ProfileManager>.Instance.CurrentProfile.m_Coins + CoinsCollected;
            if(totalCoins >= m_CurrentSaveMeCost) GiveSecondChance();
            else EndGameForReal();
        }
    }

    /// <summary>
    /// Hides the boulder, marks the game ended and reactivates the HUD object before removing its
    /// window. It then raises OnGameEnd and shows results after 2 seconds through a name-based
    /// Invoke.
    /// </summary>
    void EndGameForReal()
    {
        if(!m_AskingForSecondChance)
        {
            GameObject fx = Instantiate(m_Player.m_ExplosionFX);
            fx.transform.position = m_Player.transform.position;
        }

        m_BoulderManager.m_Boulder.gameObject.SetActive(false);

        mGameEnded = true;

        m_HUDWindow.gameObject.SetActive(true);

        Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.RemoveWindow(DaltaZo.WindowID.ID.HUDWindow);

        if (OnGameEnd != null)
            OnGameEnd();

        Invoke("ShowResults", 2f);
    }

    /// <summary>
    /// Fades to the result snapshot over one second. Both branches open the result window, and the
    /// first one also sets the profile's m_VideoUnlocked flag when the save manager's UPDATE is
    /// set.
    /// </summary>
    public void ShowResults()
    {
        m_ResultSnapshot.TransitionTo(1f);
        
        bool isVideoAccessAvailable = Singleton<ProfileManager>.Instance.CurrentProfile.m_VideoUnlocked;

        if(!isVideoAccessAvailable && Singleton<SaveGameManager>.Instance.UPDATE)
        {
            Singleton<ProfileManager>.Instance.CurrentProfile.m_VideoUnlocked = true;
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.ResultWindow, null);
        }
        else
        {
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(DaltaZo.WindowID.ID.ResultWindow, null);
        }
    }

    /// <summary>
    /// The Day level uses the day materials, and any other level uses the night ones and shows the
    /// mushroom parallax. Slot 0 takes the fill material and slot 1 the ground material.
    /// </summary>
    public void SetDayCycle()
    {
        Material groundMat;
        Material fillMat;
        
        if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Day)
        {
            groundMat = m_DayGroundMaterial;
            fillMat = m_DayFillMaterial;
        }
        else
        {
            groundMat = m_NightGroundMaterial;
            fillMat = m_NightFillMaterial;

            m_MushroomParalax.gameObject.SetActive(true);
        }

        Material[] startMat = m_StartWorldPart.m_Renderer.materials;
        startMat[0] = fillMat;
        startMat[1] = groundMat;

        // The materials getter returns a copy of the array, so the edited array must be assigned
        // back for the change to apply.
        m_StartWorldPart.m_Renderer.materials = startMat;
    }

    /// <summary>
    /// Hides the HUD when a badge unlocks; if the HUD is not cached yet, it is only fetched and
    /// stays visible.
    /// </summary>
    void OnBadgeUnlocked(BadgeManager.BadgeInfo i_Badge)
    {
        if(m_HUDWindow != null)
            m_HUDWindow.gameObject.SetActive(false);
        else
            m_HUDWindow = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
    }
}
