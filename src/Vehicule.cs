/*
 * Runs a vehicle's on-screen rig: the driver monkey, the fish rider, the passenger seats per
 * species, animator triggers, looping engine audio and tint. Start builds the rig in a fixed
 * order, after which other systems feed it speed through SetSpeed, Move and RotateWheels and call
 * event methods such as Jump, Land, Hit, Crash and Recover. Speed is bucketed into a step, and
 * step changes restart run or sprint audio through OnSpeedStepChanged, which stays silent while
 * m_Jumping is set. Passengers are kept both in m_CarriedMonkeys and in a species seat, and
 * listeners learn of collisions, crashes, driver changes and spawns through the public delegates.
 */
using UnityEngine;

using System.Collections.Generic;

using RenneVan;

public class Vehicule : MonoBehaviour
{
  public delegate void OnCollisionEvent(Collision2D coll);
  public delegate void OnCrashEvent();
  public delegate void OnDriverChangedEvent(Monkey i_NewDriver);
  public delegate void OnMonkeySpawnedEvent(Monkey i_Monkey);

  public Animator m_Animator;

  public List<GameObject> m_Wheels = new List<GameObject>();
  public List<GameObject> m_Pedals = new List<GameObject>();

  public VehiculeType m_UniqueID;
  public GameObject m_Mesh;
  public GameObject m_FishPrefab;
  public MonkeyType m_DefaultMonkey;
  public string m_MonkeyIdleAnimation = "Biking";
  public GameObject m_FishSeat;
  public GameObject m_DriverSeat;
  public GameObject m_ParrotSeat;
  public GameObject m_SpiderSeatSpawner;
  public MonkeySeat m_SpiderSeatPrefab;
  public GameObject m_ChimpSeatSpawner;
  public MonkeySeat m_ChimpSeatPrefab;
  public GameObject m_GorillaSeatSpawner;
  public MonkeySeat m_GorillaSeatPrefab;
  public Animator m_FlagAnimator;
  /// <summary>
  /// Passenger capacity; Full and ChangeDriver compare m_CarriedMonkeys.Count against it.
  /// </summary>
  public int m_MonkeySeats;
  public float m_PassengersOffset = 1.0f;

  public ScrollingTexture m_ScrollingTexture;
	[HideInInspector] public GameObject m_Fish;
	private Swimmington m_Swimmington;
  protected Monkey m_Driver;
  private MonkeySeat m_SpiderSeat;
  private MonkeySeat m_ChimpSeat;
  private MonkeySeat m_GorillaSeat;
  /// <summary>
  /// Passengers in boarding order; Hit removes the last one first.
  /// </summary>
  private List<Monkey> m_CarriedMonkeys = new List<Monkey>();
  private Animator m_FishAnimator;

  /// <summary>
  /// Chooses between the hurt and crash hang-on triggers and is passed to Monkey.Kill when a
  /// passenger is removed.
  /// </summary>
  private bool m_Crashed;
  protected bool m_Fall;
  protected bool m_HighFall;
  protected bool m_Flipping;
  protected bool m_Jumping;
  protected bool m_Flying;

  protected float m_Speed;
  /// <summary>
  /// 0 when speed is 2 or less, 1 between 2 and 25, and 2 at 25 or more; any nonzero step keeps run
  /// audio playing.
  /// </summary>
  protected int m_SpeedStep;

  /// <summary>
  /// Defaults used until SetAudio swaps in an upgrade's clip; other vehicle types keep these.
  /// </summary>
  protected AudioID_Global m_CurrentRunAudio = AudioID_Global.game_monkey_run;
  protected AudioID_Global m_CurrentSprintAudio = AudioID_Global.game_monkey_sprint;

  public List<Renderer> m_VehiculeRenderer = new List<Renderer>();
  public OnCollisionEvent OnCollision;
  public OnDriverChangedEvent OnDriverChanged;
  public OnCrashEvent OnCrash;
  public OnMonkeySpawnedEvent OnMonkeySpawned;

  [Header("FX")]
  public GameObject m_FlipFX;
  public GameObject m_SpotlightFX;

  public int CarriedMonkeysCount { get { return m_CarriedMonkeys.Count; } }

  public Monkey Driver
  {
    get
    {
      return m_Driver;
    }
    // Assigning goes through ChangeDriver, so it reseats, rewires events and restarts audio rather
    // than just storing the value.
    set
    {
      ChangeDriver(value);
    }
  }

  public bool Full
  {
    get
    {
      // True only at exact equality with m_MonkeySeats.
      return (m_CarriedMonkeys.Count == m_MonkeySeats);
    }
  }

  /// <summary>
  /// Order matters: SpawnFish must run before SeatFish uses m_Fish, and SpawnSeats must run before
  /// any passenger can be added to a seat.
  /// </summary>
  public virtual void Start()
  {
    SpawnFish();
    SpawnDefaultMonkey();
    SpawnSeats();
    SeatFish();

    HidePedals();
    SetDayNightCycle();
  }

  protected virtual void Update()
  {
  }

  public void OnDestroy()
  {
    // Only touches the AudioManager if one exists.
    if (Singleton<AudioManager>.Exists())
    {
      StopRunAudio();
    }
  }

  /// <summary>
  /// A step change restarts audio, for example going from 30 to 10 drops the step from 2 to 1 and
  /// switches sprint audio to run audio. Speed changes within one step leave the playing clip as it
  /// is.
  /// </summary>
  public void SetSpeed(float i_Speed)
  {
    int tOldSpeedStep = m_SpeedStep;
    m_Speed = i_Speed;

    // Determine SpeedStep
    if (i_Speed >= 25)
    {
      m_SpeedStep = 2;
    }
    else if (i_Speed < 25 && i_Speed > 2)
    {
      m_SpeedStep = 1;
    }
    else
    {
      m_SpeedStep = 0;
    }

    if (m_SpeedStep != tOldSpeedStep)
    {
      OnSpeedStepChanged();
    }
  }

  public void RotateWheels(float i_Speed)
  {
    for (int i = 0; i < m_Wheels.Count; ++i)
    {
      // Each call adds i_Speed degrees around the wheel's X axis, so the spin accumulates over
      // frames.
      m_Wheels[i].transform.Rotate(new Vector3(i_Speed, 0, 0));
    }

    if (m_ScrollingTexture != null)
    {
      m_ScrollingTexture.uvAnimationRate = new Vector2(0, -i_Speed);
    }
  }

  /// <summary>
  /// The fish is instantiated rather than pooled and sits under the vehicle root until SeatFish
  /// moves it onto its seat.
  /// </summary>
  private void SpawnFish()
  {
    m_Fish = Instantiate(m_FishPrefab);
    m_Fish.transform.SetParent(transform);
    m_FishAnimator = m_Fish.GetComponent<Animator>();
    m_Swimmington = m_Fish.GetComponent<Swimmington>();
  }

  public void SeatFish()
  {
    m_Fish.transform.SetParent(m_FishSeat.transform);
    m_Fish.transform.localPosition = Vector3.zero;
    m_Fish.transform.rotation = m_FishSeat.transform.rotation;
  }

  public void SeatDriver()
  {
    m_Driver.transform.SetParent(m_DriverSeat.transform);
    m_Driver.transform.localPosition = Vector3.zero;
    m_Driver.transform.localRotation = Quaternion.Euler(0, -90, 0);

    SetIdleAnimation();
  }

  /// <summary>
  /// A speed of 0 freezes the animators; OnIntro passes false so the fish keeps animating while
  /// everything else stops.
  /// </summary>
  public void SetAnimationSpeed(float _animSpeed, bool i_IncludeFish = true)
  {
    if (m_FishAnimator && i_IncludeFish)
    {
      m_FishAnimator.speed = _animSpeed;
    }
    if (m_Animator)
    {
      m_Animator.speed = _animSpeed;
    }
    if (m_Driver)
    {
      m_Driver.m_Animator.speed = _animSpeed;
    }

    for (int i = 0; i < m_CarriedMonkeys.Count; ++i)
    {
      m_CarriedMonkeys[i].m_Animator.speed = _animSpeed;
    }
  }

  /// <summary>
  /// Scans every toy-box entry, so if several prefabs share the default ID, the last one in the
  /// list is used.
  /// </summary>
  private void SpawnDefaultMonkey()
  {
    Monkey tMonkey = null;
    for (int i = 0; i < Singleton<DataManager>.Instance.ToyBoxData.m_MonkeyDatas.Count; ++i)
    {
      ToyBoxData.MonkeyData tMonkeyData = Singleton<DataManager>.Instance.ToyBoxData.m_MonkeyDatas[i];
      if (tMonkeyData.m_Prefab.GetComponent<Monkey>().m_UniqueID == m_DefaultMonkey)
      {
        tMonkey = tMonkeyData.m_Prefab.GetComponent<Monkey>();
      }
    }

    SpawnMonkey(tMonkey);
  }

  private void SpawnMonkey(Monkey i_Monkey)
  {
    // The pool is looked up by the prefab's name.
    m_Driver = Singleton<PoolManager>.Instance.GetObjectForType(i_Monkey.name, false).GetComponent<Monkey>();
    m_Driver.OnStartBiking += OnDriverStartBiking;
    SeatDriver();
    m_Driver.SetAsDriver();
    m_Driver.ShowPedals(true);

    // Stop must come before SetAudio, because SetAudio replaces the audio IDs, and stopping
    // afterwards would target the new clips and leave the old ones playing.
    StopRunAudio();
    SetAudio();

    if (OnMonkeySpawned != null)
    {
      OnMonkeySpawned(m_Driver);
    }
  }

  private void SpawnSeats()
  {
    m_SpiderSeat = Instantiate(m_SpiderSeatPrefab);
    m_ChimpSeat = Instantiate(m_ChimpSeatPrefab);
    m_GorillaSeat = Instantiate(m_GorillaSeatPrefab);

    m_SpiderSeat.transform.SetParent(m_SpiderSeatSpawner.transform);
    m_ChimpSeat.transform.SetParent(m_ChimpSeatSpawner.transform);
    m_GorillaSeat.transform.SetParent(m_GorillaSeatSpawner.transform);

    m_SpiderSeat.transform.localPosition = Vector3.zero;
    m_ChimpSeat.transform.localPosition = Vector3.zero;
    m_GorillaSeat.transform.localPosition = Vector3.zero;
  }

  protected virtual void SetDayNightCycle()
  {
    if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night)
    {
      m_SpotlightFX.SetActive(true);
    }
  }

  private void HidePedals()
  {
    for (int i = 0; i < m_Pedals.Count; ++i)
    {
      m_Pedals[i].SetActive(false);
    }
  }

  /// <summary>
  /// The outgoing driver becomes a passenger if a seat is free; otherwise it is only unparented
  /// from the vehicle. Its OnStartBiking handler is removed so it no longer reaches this vehicle,
  /// and the new driver is wired in, seated and given fresh audio.
  /// </summary>
  protected virtual void ChangeDriver(Monkey i_NewDriver)
  {
    if (m_CarriedMonkeys.Count < m_MonkeySeats)
    {
      AddMonkeyToCart(m_Driver);
    }
    else
    {
      KickOutDriver(i_NewDriver);
    }

    if (m_Driver != null)
    {
      m_Driver.OnStartBiking -= OnDriverStartBiking;
      m_Driver.ShowPedals(false);
    }

    m_Driver = i_NewDriver;

    if (m_Driver != null)
    {
      m_Driver.OnStartBiking += OnDriverStartBiking;
      m_Driver.ShowPedals(true);
    }

    SeatDriver();

    StopRunAudio();
    SetAudio();
    // Restarts run audio for the current step with the new clips, unless a jump is in progress.
    OnSpeedStepChanged();

    if (OnDriverChanged != null)
    {
      OnDriverChanged(m_Driver);
    }
  }

  /// <summary>
  /// Types other than the three listed get null.
  /// </summary>
  private MonkeySeat GetSeatForMonkey(Monkey i_Monkey)
  {
    if (i_Monkey.m_UniqueID == MonkeyType.Spider)
    {
      return m_SpiderSeat;
    }
    else if (i_Monkey.m_UniqueID == MonkeyType.Chimp)
    {
      return m_ChimpSeat;
    }
    else if (i_Monkey.m_UniqueID == MonkeyType.Gorilla)
    {
      return m_GorillaSeat;
    }
    else
    {
      return null;
    }
  }

  public virtual void ActivateFlipFX(int i_Backflips)
  {
    if (m_FlipFX != null)
    {
      GameObject tFlipFX = Singleton<PoolManager>.Instance.GetObjectForType(m_FlipFX.name, false);
      tFlipFX.transform.SetParent(transform);
      tFlipFX.transform.localPosition = Vector3.zero;
      tFlipFX.transform.localScale = Vector3.one;

      // Clip names run by flip count and are capped at 5, so 3 flips plays game_flip_fx_3 and 7
      // flips plays game_flip_fx_5.
      string tAudioReference = "game_flip_fx_" + i_Backflips;

      if (i_Backflips > 5)
      {
        tAudioReference = "game_flip_fx_5";
      }

      Singleton<AudioManager>.Instance.Play(tAudioReference);
    }
  }

  /// <summary>
  /// Triggers the hang-on animation, then registers the monkey in its species seat and the
  /// passenger list, then attaches a pooled collect effect to it.
  /// </summary>
  private void AddMonkeyToCart(Monkey i_Monkey)
  {
    SetHangOnAnimation(i_Monkey);
    MonkeySeat tSeat = GetSeatForMonkey(i_Monkey);
    tSeat.Add(i_Monkey);

    m_CarriedMonkeys.Add(i_Monkey);

    GameObject tGainPassengerFX = Singleton<VehiculeManager>.Instance.m_CollectPassengerFX;
    GameObject tNewFXInstance = Singleton<PoolManager>.Instance.GetObjectForType(tGainPassengerFX.name, false);
    tNewFXInstance.transform.SetParent(i_Monkey.transform);
    tNewFXInstance.transform.localPosition = Vector3.zero;
    tNewFXInstance.transform.localScale = Vector3.one;
  }

  /// <summary>
  /// The seat drops its last occupant, the monkey is killed with the current crash state, and
  /// AllAboard badge progress is reset. With i_Disable the effect is skipped and the monkey is
  /// deactivated instead.
  /// </summary>
  private void RemoveMonkeyFromCart(Monkey i_Monkey, bool i_Disable = false)
  {
    MonkeySeat tSeat = GetSeatForMonkey(i_Monkey);
    m_CarriedMonkeys.Remove(i_Monkey);
    tSeat.RemoveLastMonkey();
    SetHangOnHurtAnimation(i_Monkey);
    i_Monkey.Kill(m_Crashed);

    Singleton<BadgeManager>.Instance.NotifyReset(BadgeID.ID.AllAboard);

    if (!i_Disable)
    {
      GameObject tLosePassengerFX = Singleton<VehiculeManager>.Instance.m_LosePassengerFX;
      GameObject tNewFXInstance = Singleton<PoolManager>.Instance.GetObjectForType(tLosePassengerFX.name, false);
      tNewFXInstance.transform.SetParent(i_Monkey.transform);
      tNewFXInstance.transform.localPosition = Vector3.zero;
      tNewFXInstance.transform.localScale = Vector3.one;
    }
    else
    {
      i_Monkey.gameObject.SetActive(false);
    }
  }

  public void RemoveAllMonkeyFromCart(bool i_Disable = false)
  {
    int tCount = m_CarriedMonkeys.Count;
    // Iterates backwards because each removal shrinks m_CarriedMonkeys, and forward indexing would
    // skip entries.
    for (int i = tCount - 1; i >= 0; --i)
    {
      RemoveMonkeyFromCart(m_CarriedMonkeys[i], i_Disable);
    }
  }

  private void KickOutDriver(Monkey i_NewDriver)
  {
    m_Driver.transform.SetParent(null);
  }

  public void Hit()
  {
    // While the driver is immune, the driver absorbs the hit: no passenger is lost, no crash is
    // raised and no hit sound plays here.
    if( m_Driver.CurrentImmunity > 0 )
    {
      m_Driver.Hit();
    }
    else
    {
      // Costs the most recent passenger first; only with an empty cart does the hit become a
      // crash.
      if (m_CarriedMonkeys.Count > 0)
      {
        RemoveMonkeyFromCart(m_CarriedMonkeys[m_CarriedMonkeys.Count - 1]);
      }
      else if (OnCrash != null)
      {
        OnCrash();
      }

      PlayHitSound();
    }
  }

  protected void PlayHitSound()
  {
    // Drivers of any other type play no hit sound.
    if (Driver.m_UniqueID == MonkeyType.Spider)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_monkey_hit);
    }
    else if (Driver.m_UniqueID == MonkeyType.Chimp)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_chimp_hit);
    }
    else if (Driver.m_UniqueID == MonkeyType.Gorilla)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_gorilla_hit);
    }
  }

  public virtual void SetIdleAnimation()
  {
    // Sets the bool named by m_MonkeyIdleAnimation as well as firing the Biking trigger.
    m_Driver.m_Animator.SetBool(m_MonkeyIdleAnimation, true);
    m_Driver.m_Animator.SetTrigger("Biking");
  }

  public void ResetAnimator()
  {
    // Clears pending triggers so none of them fires after the Reset transition.
    m_Animator.ResetTrigger("Hurt");
    m_Animator.ResetTrigger("Fall");
    m_Animator.ResetTrigger("Land");
    m_Animator.ResetTrigger("Shake");
    m_Animator.ResetTrigger("ShakeItOff");
    m_Animator.SetTrigger("Reset");
  }

  public virtual void SetHangOnAnimation(Monkey i_Monkey)
  {
    i_Monkey.m_Animator.SetTrigger("Biking2HangOn");
  }

  public virtual void SetHangOnHurtAnimation(Monkey i_Monkey)
  {
    if (!m_Crashed)
    {
      i_Monkey.m_Animator.SetTrigger("HangOnHurt");
    }
    else
    {
      i_Monkey.m_Animator.SetTrigger("HangOnCrash");
    }
  }

  public virtual void SetHurtAnimation()
  {
    m_Driver.m_Animator.SetTrigger("Hurt");
    m_Animator.SetTrigger("Hurt");
  }

  public virtual void Crash()
  {
    m_Driver.m_Animator.SetTrigger("BikingFlipFail");
    m_Fish.GetComponent<Animator>().SetTrigger("BikingFlipFail");
    m_Animator.SetTrigger("Crash");
    // Set before RemoveAllMonkeyFromCart so each passenger gets the HangOnCrash trigger and is
    // killed with the crash flag. m_Jumping is cleared so a later OnSpeedStepChanged can restart
    // audio.
    m_Crashed = true;
    m_Jumping = false;

    RemoveAllMonkeyFromCart();
    PlayHitSound();

    Singleton<AudioManager>.Instance.Play(AudioID_Global.game_land_upsidedown);
  }

  public virtual void Recover()
  {
    m_Animator.SetTrigger("ShakeItOff");
    m_Animator.ResetTrigger("Shake");

    m_Driver.m_Animator.SetTrigger("BikingFail2Biking");
    m_Fish.GetComponent<Animator>().SetTrigger("Revive");

    // Cleared before the step refresh, so later passenger losses use the ordinary hurt animation
    // again.
    m_Crashed = false;
    OnSpeedStepChanged();
  }

  public virtual void OnHighFall()
  {
    // Fires once per airborne phase; Land clears m_HighFall.
    if (!m_HighFall)
    {
      m_Driver.m_Animator.SetTrigger("BikingFall");
      m_HighFall = true;
    }
  }

  public virtual void Land(bool i_Backflipped = false)
  {

    m_Driver.m_Animator.SetTrigger("BikingLand");
    m_Animator.SetTrigger("Land");
    // Flags are cleared before OnSpeedStepChanged, because it only restarts run audio when
    // m_Jumping is false.
    m_Fall = false;
    m_HighFall = false;
    m_Jumping = false;

    OnSpeedStepChanged();

    if (!i_Backflipped)
    {
      if (Driver.m_UniqueID == MonkeyType.Spider)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_monkey_land);
      }
      else if (Driver.m_UniqueID == MonkeyType.Chimp)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_chimp_land);
      }
      else if (Driver.m_UniqueID == MonkeyType.Gorilla)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_gorilla_land);
      }
    }
    else
    {
      if (Driver.m_UniqueID == MonkeyType.Spider)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_monkey_landflip);
      }
      else if (Driver.m_UniqueID == MonkeyType.Chimp)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_chimp_landflip);
      }
      else if (Driver.m_UniqueID == MonkeyType.Gorilla)
      {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_gorilla_landflip);
      }
    }
    Singleton<AudioManager>.Instance.Play(AudioID_Global.game_vehicle_land);
  }

  public virtual void Jump()
  {
    SetIdleAnimation();
    m_Animator.SetTrigger("Reset");
    // While set, OnSpeedStepChanged neither stops nor starts audio.
    m_Jumping = true;

    // Upgrade_4 keeps its engine loop through the jump; the others go silent until Land.
    if (m_UniqueID != VehiculeType.Upgrade_4)
    {
      StopRunAudio();
    }
    if (Driver.m_UniqueID == MonkeyType.Spider)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_monkey_jump);
    }
    else if (Driver.m_UniqueID == MonkeyType.Chimp)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_chimp_jump);
    }
    else if (Driver.m_UniqueID == MonkeyType.Gorilla)
    {
      Singleton<AudioManager>.Instance.Play(AudioID_Global.game_gorilla_jump);
    }
    Singleton<AudioManager>.Instance.Play(AudioID_Global.game_vehicle_jump);
  }

  public virtual void Flip()
  {
  }

  public virtual void Fly()
  {
    // Flying also fires the one-shot high-fall trigger, so landing afterwards goes through the
    // same reset in Land.
    OnHighFall();
    m_Flying = true;
  }

  public void StopFlying()
  {
    m_Flying = false;
  }

  public virtual void Fall()
  {
    // One Fall trigger per airborne phase, until Land clears m_Fall.
    if (!m_Fall)
    {
      m_Animator.SetTrigger("Fall");
      m_Fall = true;
    }
  }

  void OnCollisionEnter2D(Collision2D coll)
  {
    if (OnCollision != null)
    {
      OnCollision(coll);
    }
  }

  public virtual void Move(float i_Speed)
  {
    // Speeds up to 25 map linearly onto a blend of 0 to 1, so 12.5 gives 0.5. A lower target is
    // eased down, so at 60 fps (t about 0.167) a current blend of 1.0 with target 0.5 becomes
    // about 0.917, while a higher target is applied at once.
    if (i_Speed <= 25)
    {
      float tCurrentSpeed = m_Driver.m_Animator.GetFloat("Blend");
      float tSpeed = i_Speed / 25;

      if (tCurrentSpeed > tSpeed)
      {
        tSpeed = Mathf.Lerp(tCurrentSpeed, tSpeed, 10 * Time.deltaTime);
      }

      m_Driver.m_Animator.SetFloat("Blend", tSpeed);
      m_Animator.SetFloat("Speed", tSpeed);

      if (m_FlagAnimator != null)
      {
        m_FlagAnimator.SetFloat("Speed", tSpeed);
      }
    }
    else
    {
      // Above 25 the driver and vehicle switch to blend 2 (sprint), while the flag is capped at 1.
      m_Driver.m_Animator.SetFloat("Blend", 2);
      m_Animator.SetFloat("Speed", 2);

      if (m_FlagAnimator != null)
      {
        m_FlagAnimator.SetFloat("Speed", 1);
      }
    }
  }

  public virtual void Panic()
  {
    m_Fish.GetComponent<Animator>().SetTrigger("Intro");
  }

  public virtual void Shake()
  {
    m_Animator.SetTrigger("Shake");
  }

  public virtual void Bounce()
  {
    Singleton<AudioManager>.Instance.Play(AudioID_Global.game_obstacle_bounce);
  }

  public virtual void OnIntro()
  {
    SetAnimationSpeed(0, false);
  }

  private void OnDriverStartBiking()
  {
    // Only nudges the vehicle animator when its base layer is in the Idle state.
    if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
    {
      m_Animator.SetTrigger("Reset");
    }
  }

  public void SetTint(float _tint)
  {
    m_Driver.SetTint(_tint);
		m_Swimmington.SetTint(_tint);

    for (int i = 0; i < m_CarriedMonkeys.Count; ++i)
    {
      m_CarriedMonkeys[i].SetTint(_tint);
    }

    for (int i = 0; i < m_VehiculeRenderer.Count; ++i)
    {
      // Every entry in m_VehiculeRenderer needs a material exposing _TintSlider.
      m_VehiculeRenderer[i].material.SetFloat("_TintSlider", _tint);
    }

    if (m_FlagAnimator != null)
    {
      Renderer tFlagRenderer = m_FlagAnimator.GetComponentInChildren<Renderer>();
      tFlagRenderer.material.SetFloat("_TintSlider", _tint);
    }

    if(m_Pedals != null )
    {
      for( int i = 0; i < m_Pedals.Count; ++i )
      {
        m_Pedals[i].GetComponent<Renderer>().material.SetFloat("_TintSlider", _tint);

        // Each pedal and each of its direct children must carry a Renderer.
        for( int j = 0; j < m_Pedals[i].transform.childCount; ++j )
        {
          m_Pedals[i].transform.GetChild(j).GetComponent<Renderer>().material.SetFloat("_TintSlider", _tint);
        }
      }
    }
  }

  public void OnSpeedStepChanged()
  {
    if (!m_Jumping)
    {
      // Always stops both clips first so at most one engine loop plays; a zero step leaves the
      // vehicle silent.
      StopRunAudio();
      if (m_SpeedStep != 0)
      {
        StartRunAudio();
      }
    }
  }

  public virtual void SetAudio()
  {
    // Each upgrade uses one idle clip for both run and sprint, so the 25 speed threshold makes no
    // audible difference for them.
    if (m_UniqueID == VehiculeType.Upgrade_1)
    {
      m_CurrentRunAudio = AudioID_Global.game_vehicle1_idle;
      m_CurrentSprintAudio = AudioID_Global.game_vehicle1_idle;
    }
    else if (m_UniqueID == VehiculeType.Upgrade_2)
    {
      m_CurrentRunAudio = AudioID_Global.game_vehicle2_idle;
      m_CurrentSprintAudio = AudioID_Global.game_vehicle2_idle;
    }
    else if (m_UniqueID == VehiculeType.Upgrade_3)
    {
      m_CurrentRunAudio = AudioID_Global.game_vehicle3_idle;
      m_CurrentSprintAudio = AudioID_Global.game_vehicle3_idle;
    }
    else if (m_UniqueID == VehiculeType.Upgrade_4)
    {
      m_CurrentRunAudio = AudioID_Global.game_vehicle4_idle;
      m_CurrentSprintAudio = AudioID_Global.game_vehicle4_idle;
    }
  }

  public void StopRunAudio()
  {
    Singleton<AudioManager>.Instance.Stop(m_CurrentRunAudio);
    Singleton<AudioManager>.Instance.Stop(m_CurrentSprintAudio);
  }

  public void StartRunAudio()
  {
    // The threshold of 25 matches the boundary of speed step 2 in SetSpeed.
    if (m_Speed >= 25)
    {
      Singleton<AudioManager>.Instance.Play(m_CurrentSprintAudio);
    }
    else
    {
      Singleton<AudioManager>.Instance.Play(m_CurrentRunAudio);
    }
  }
}
