/*
 * A chair-and-fish vehicle that drives its monkey driver's Animator through "Basket" triggers,
 * with the fish's own Animator following on crash and recovery. On Start and on every driver
 * change, the chair is spawned on the current driver, the fish is reparented onto that driver's
 * fish spawner, and the pedals are hidden. Jump, landing and run sounds are picked from the
 * driver's MonkeyType. Update keeps the parrot animation forced for as long as m_Flying is set.
 */
using RenneVan;
using UnityEngine;

public class DefaultVehicule : Vehicule
{
	#region Methods

	public override void Start()
	{
		base.Start();

		m_Driver.SpawnChair();
		SeatFishOnChair();
		m_Driver.ShowPedals(false);
	}

	protected override void Update()
	{
		base.Update();

		// While flying, this re-fires BasketParrot on every frame that layer 0 is in any other
		// state. Other triggers therefore can't keep the driver out of it until m_Flying is
		// cleared.
		if (m_Flying)
		{
			if (m_Driver.m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("BasketParrot"))
			{
				m_Driver.m_Animator.SetTrigger("BasketParrot");
			}
		}
	}

	/// <summary>
	/// Overridden as an empty return, so the base day/night behaviour never runs for this vehicle.
	/// </summary>
	protected override void SetDayNightCycle()
	{
		return;
	}

	/// <summary>
	/// The chair is removed from the old driver before the base swaps m_Driver. Afterwards the new
	/// driver gets the same chair, fish and hidden-pedal setup as in Start.
	/// </summary>
	protected override void ChangeDriver(Monkey i_NewDriver)
	{
		m_Driver.UnspawnChair();

		base.ChangeDriver(i_NewDriver);

		m_Driver.SpawnChair();
		SeatFishOnChair();

		m_Driver.ShowPedals(false);
	}

	void SeatFishOnChair()
	{
		// Resetting the local transform after parenting puts the fish exactly at the spawner's
		// origin, unrotated and at unit scale.
		m_Fish.transform.SetParent(m_Driver.m_FishSpawner.transform);
		m_Fish.transform.localPosition = Vector3.zero;
		m_Fish.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		m_Fish.transform.localScale = Vector3.one;
	}
	#endregion

	#region Animation Methods

	/// <summary>
	/// Nothing happens unless m_FlipFX is set, and that includes the sound. The pooled effect is
	/// fetched by the prefab's name and pinned to the pelvis.
	/// </summary>
	public override void ActivateFlipFX(int i_Backflips)
	{
		// Spawn fx
		if (m_FlipFX != null)
		{
			GameObject FXGO = PoolManager.Instance.GetObjectForType(m_FlipFX.name);
			FXGO.transform.SetParent(m_Driver.m_Pelvis.transform);
			FXGO.transform.localPosition = Vector3.zero;
			FXGO.transform.localScale = Vector3.one;

			// The sound index is capped at 5: 3 flips play game_flip_fx_3, and 8 flips play
			// game_flip_fx_5.
			string effect_name = "game_flip_fx_" + i_Backflips;
			if (i_Backflips > 5)
			{
				effect_name = "game_flip_fx_" + 5;
			}
			AudioManager.Instance.Play(effect_name);
		}
	}
	#endregion

	#region Animation Methods

	public override void SetIdleAnimation()
	{
		m_Driver.m_Animator.SetTrigger("BasketTransport");
	}

	public override void SetHurtAnimation()
	{
		// A pending BasketFlip is cleared so a queued flip can't fire after the hurt animation.
		m_Driver.m_Animator.ResetTrigger("BasketFlip");
		m_Driver.m_Animator.SetTrigger("BasketHurt");
	}

	public override void Crash()
	{
		m_Driver.m_Animator.ResetTrigger("BasketFlip");
		m_Driver.m_Animator.SetTrigger("BasketFlipFail");

		// The fish plays the same fail animation as the driver.
		Animator fishAnimator = m_Fish.GetComponent<Animator>();
		fishAnimator.SetTrigger("BasketFlipFail");

		RemoveAllMonkeyFromCart(false);

		// Clearing both airborne flags lets Update-driven logic stop treating the vehicle as
		// mid-jump or mid-flip.
		m_Flipping = false;
		m_Jumping = false;

		PlayHitSound();
		AudioManager.Instance.Play(AudioID_Global.game_land_upsidedown);
	}

	public override void Recover()
	{
		m_Driver.m_Animator.SetTrigger("BasketFlipFail2Transport");
		// A pending Shake is dropped so it won't play after recovering to the transport animation.
		m_Driver.m_Animator.ResetTrigger("Shake");

		Animator fishAnimator = m_Fish.GetComponent<Animator>();
		fishAnimator.SetTrigger("Revive");

		OnSpeedStepChanged();
	}

	/// <summary>
	/// Empty override, so a high fall adds no animation or sound here.
	/// </summary>
	public override void OnHighFall()
	{
	}

	public override void Land(bool i_Backflipped = false)
	{
		m_Driver.m_Animator.ResetTrigger("BasketFlip");
		m_Driver.m_Animator.SetTrigger("BasketLand");

		// All four airborne flags are cleared on touchdown, whatever state led here.
		m_HighFall = false;
		m_Fall = false;
		m_Flipping = false;
		m_Jumping = false;
		OnSpeedStepChanged();

		// The sound depends on the driver type and on whether the landing followed a backflip.
		// Types other than Spider, Chimp and Gorilla play nothing.
		if (!i_Backflipped)
		{
			if (Driver.m_UniqueID == MonkeyType.Spider)
			{
				AudioManager.Instance.Play(AudioID_Global.game_monkey_land);
			}
			else 
			if (Driver.m_UniqueID == MonkeyType.Chimp)
			{
				AudioManager.Instance.Play(AudioID_Global.game_chimp_land);
			}
			else
			if (Driver.m_UniqueID == MonkeyType.Gorilla)
			{
				AudioManager.Instance.Play(AudioID_Global.game_gorilla_land);
			}
		}
		else
		{
			if (Driver.m_UniqueID == MonkeyType.Spider)
			{
				AudioManager.Instance.Play(AudioID_Global.game_monkey_landflip);
			}
			else 
			if (Driver.m_UniqueID == MonkeyType.Chimp)
			{
				AudioManager.Instance.Play(AudioID_Global.game_chimp_landflip);
			}
			else
			if (Driver.m_UniqueID == MonkeyType.Gorilla)
			{
				AudioManager.Instance.Play(AudioID_Global.game_gorilla_landflip);
			}
		}
	}

	public override void Jump()
	{
		m_Driver.m_Animator.SetTrigger("BasketJump");
		// Run audio is stopped before the jump sound so the two don't overlap.
		StopRunAudio();
		m_Jumping = true;
	
		if (Driver.m_UniqueID == MonkeyType.Spider)
		{
			AudioManager.Instance.Play(AudioID_Global.game_monkey_jump);
		}
		else 
		if (Driver.m_UniqueID == MonkeyType.Chimp)
		{
			AudioManager.Instance.Play(AudioID_Global.game_chimp_jump);
		}
		else
		if (Driver.m_UniqueID == MonkeyType.Gorilla)
		{
			AudioManager.Instance.Play(AudioID_Global.game_gorilla_jump);
		}
	}

	public override void Flip()
	{
		m_Driver.m_Animator.SetTrigger("BasketFlip");
		m_Flipping = true;
	}

	public override void Fly()
	{
		m_Driver.m_Animator.SetTrigger("BasketParrot");
		m_Flying = true;
	}

	public override void Shake()
	{
		m_Driver.m_Animator.SetTrigger("Shake");
	}

	public override void Bounce()
	{
		// Pending fall and flip triggers are cleared so only the jump animation plays on a bounce.
		m_Driver.m_Animator.ResetTrigger("BasketFall");
		m_Driver.m_Animator.ResetTrigger("BasketFlip");
		m_Driver.m_Animator.SetTrigger("BasketJump");
		AudioManager.Instance.Play(AudioID_Global.game_obstacle_bounce);
	}
	#endregion

	#region Other Methods

	public override void Fall()
	{
		m_Fall = true;
	}

	public override void Move(float i_Speed)
	{
		// Speeds up to 25 map linearly to blend 0..1, so 12.5 gives 0.5. Above 25 the blend jumps
		// straight to 2.
		if (i_Speed <= 25f)
		{
			float currentBlend = m_Driver.m_Animator.GetFloat("Blend");
			float newBlend = (i_Speed / 25f);

			// Rises apply at once, but drops ease in. With current 0.8, target 0.4 and deltaTime
			// 0.02, the result is 0.8 + (0.4 - 0.8) * 0.02 = 0.792.
			if (currentBlend > newBlend)
			{
				newBlend = Mathf.Lerp(currentBlend, newBlend, 1f * Time.deltaTime);
			}

			m_Driver.m_Animator.SetFloat("Blend", newBlend);
		}
		else
		{
			m_Driver.m_Animator.SetFloat("Blend", 2f);
		}
	}

	public override void OnIntro()
	{
		m_Driver.m_Animator.SetTrigger("Intro");
	}

	public override void SetAudio()
	{
		// For any other driver type, m_CurrentRunAudio and m_CurrentSprintAudio keep their
		// previous values.
		if (Driver.m_UniqueID == MonkeyType.Spider)
		{
			m_CurrentRunAudio = AudioID_Global.game_monkey_run;
			m_CurrentSprintAudio = AudioID_Global.game_monkey_sprint;
		}
		else 
		if (Driver.m_UniqueID == MonkeyType.Chimp)
		{
			m_CurrentRunAudio = AudioID_Global.game_chimp_run;
			m_CurrentSprintAudio = AudioID_Global.game_chimp_sprint;
		}
		else
		if (Driver.m_UniqueID == MonkeyType.Gorilla)
		{
			m_CurrentRunAudio = AudioID_Global.game_gorilla_run;
			m_CurrentSprintAudio = AudioID_Global.game_gorilla_sprint;
		}
	}
	#endregion
}
