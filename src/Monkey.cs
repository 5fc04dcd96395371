/*
 * Controls one monkey character. Its skin material switches between decal and no-decal variants as
 * the chair is spawned or removed, using the day pair on the Day level and the night pair
 * otherwise. An obstacle immunity count is reset from m_ObstacleImmunity on Start and on each pool
 * start, and Hit decrements it. When the biking and basket animations reach idle, leftover
 * animator triggers are cleared. Update restarts a stopped animator once play is live. SetTint
 * writes one shader value to every non-eye material, and returning to the pool resets it to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monkey : CollectableMonkey 
{
    public MonkeyType m_UniqueID;
    public GameObject m_Pelvis;
    public List<GameObject> m_Pedals = new List<GameObject>();
    public List<Renderer> m_MonkeyRenderer = new List<Renderer>();

    public ChairSpawner m_ChairSpawner;
    public GameObject m_FishSpawner;
    public Transform m_PowerUpPosition;
    public Animator m_Animator;

    public Renderer m_Renderer;
    public Material m_NoDecalMaterial;
    public Material m_DecalMaterial;

    public Material m_NoDecalNightMaterial;
    public Material m_DecalNightMaterial;

    /// <summary>
    /// Values passed to ChangeShader. Any other value leaves the skin material unchanged.
    /// </summary>
    public static int MATERIAL_NO_DECAL = 1;
    public static int MATERIAL_DECAL = 0;

    public int m_ObstacleImmunity = 0;
    private int m_CurrentImmunity;
    /// <summary>
    /// Hit stops decrementing at 0. With m_ObstacleImmunity 2, two hits bring it to 0 and later
    /// hits leave it there.
    /// </summary>
    public int CurrentImmunity { get { return m_CurrentImmunity; } }

    private GameObject m_Chair;

    public float m_SpeedFactor = 1.0f;
    public float m_WeightFactor = 1.0f;
    public float m_BackflipFactor = 1.0f;

    private int m_SkinMaterialIndex;

    public override void Start()
    {
        SetSkinMaterialIndex();
            
        m_CurrentImmunity = m_ObstacleImmunity;

        // Without an active chair the monkey starts on the no-decal skin. With one, it keeps the
        // material it started with.
        if (!m_ChairSpawner.m_Chair.activeSelf)
            ChangeShader(MATERIAL_NO_DECAL); // NO DECAL
    }

    public override void Update()
    {
        base.Update();

        // Only a speed of exactly 0 is restored. This happens only while the game has started, the
        // intro runs, and the game is neither paused nor ended.
        if(GameManager.Instance.GameStart && !GameManager.Instance.GamePaused && GameManager.Instance.IntroStart && !GameManager.Instance.GameEnded && m_Animator.speed == 0 )
        {
            m_Animator.speed = 1;
        }
    }

    private void SetSkinMaterialIndex()
    {
        for ( int i = 0; i < m_Renderer.materials.Length; i++ )
        {
            // The last material whose name lacks "_Eyes" wins. If every material is an eye
            // material, the index stays 0.
            if (!m_Renderer.materials[i].name.Contains("_Eyes"))
                m_SkinMaterialIndex = i;
        }
    }

    public void ChangeShader(int i_Type)
    {
        // Only the day pair is checked here; the night materials may still be null.
        if (m_DecalMaterial != null && m_NoDecalMaterial != null)
        {
            // materials gives a copy of the array, so the edited array is assigned back below.
            Material[] materials = m_Renderer.materials;
            if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Day)
            {
                if (i_Type == MATERIAL_DECAL) // DECAL
                    materials[m_SkinMaterialIndex] = m_DecalMaterial;
                else if (i_Type == MATERIAL_NO_DECAL) // NO DECAL
                    materials[m_SkinMaterialIndex] = m_NoDecalMaterial;
            }
            else
            {
                if (i_Type == MATERIAL_DECAL) // DECAL
                    materials[m_SkinMaterialIndex] = m_DecalNightMaterial;
                else if (i_Type == MATERIAL_NO_DECAL) // NO DECAL
                    materials[m_SkinMaterialIndex] = m_NoDecalNightMaterial;
            }
            m_Renderer.materials = materials;
        }
    }

    public override void PoolOnStart()
    {
        base.PoolOnStart();
        m_Animator.SetTrigger("Run");
        m_CurrentImmunity = m_ObstacleImmunity;
    }

    public override void PoolOnDestroy()
    {
        base.PoolOnDestroy();
        // The pooled monkey goes back with _TintSlider at 0, so the next use does not inherit a
        // tint.
        SetTint(0.0f);
    }

    public void Hit()
    {
        if(m_CurrentImmunity > 0)
            m_CurrentImmunity--;
    }

    public void SpawnChair()
    {
        m_ChairSpawner.m_Chair.SetActive(true);

        ChangeShader(MATERIAL_DECAL); // DECAL
    }

    public void UnspawnChair()
    {
        m_ChairSpawner.m_Chair.SetActive(false);

        ChangeShader(MATERIAL_NO_DECAL); // NO DECAL
    }

    public void OnMonkeyAddedToCart()
    {
        m_Animator.SetTrigger("HangOn");   
    }


    public delegate void OnCrashAnimationCompleteEvent();
    public OnCrashAnimationCompleteEvent OnCrashAnimationComplete;

    public delegate void OnStartBikingEvent();
    public OnStartBikingEvent OnStartBiking;

    public void OnBikingAnimationIdle()
    {
        // Triggers left set after a fall or fail would fire again from idle, so they are cleared
        // before OnStartBiking subscribers run.
        m_Animator.ResetTrigger("BikingFall");
        m_Animator.ResetTrigger("BikingLand");
        m_Animator.ResetTrigger("BikingFlipFail");
        m_Animator.ResetTrigger("BikingFail2Biking");
        m_Animator.ResetTrigger("Hurt");
        m_Animator.ResetTrigger("Shake");

        if (OnStartBiking != null)
            OnStartBiking();
    }

    /// <summary>
    /// Same trigger clean-up for the basket state, with no event raised.
    /// </summary>
    public void OnBasketAnimationIdle()
    {
        m_Animator.ResetTrigger("BasketJump");
        m_Animator.ResetTrigger("BasketLand");
        m_Animator.ResetTrigger("BasketFlipFail");
        m_Animator.ResetTrigger("BasketFlipFail2Transport");
        m_Animator.ResetTrigger("BasketHurt");
        m_Animator.ResetTrigger("BasketFall");
        m_Animator.ResetTrigger("BasketParrot");
        m_Animator.ResetTrigger("BasketFlip");
        m_Animator.ResetTrigger("Shake");
    }


    public void ShowPedals(bool i_Show = true)
    {
        for (int i = 0; i < m_Pedals.Count; i++)
        {
            m_Pedals[i].SetActive(i_Show);
        }
    }

    public void SetTint(float _tint)
    {
        for (int i = 0; i < m_MonkeyRenderer.Count; i++)
        {
            // Renderer.materials returns this renderer's own material instances, so the tint does
            // not reach other objects that share the original material.
            for (int j = 0; j < m_MonkeyRenderer[i].materials.Length; j++)
            {
                if(!m_MonkeyRenderer[i].materials[j].name.Contains("_Eyes"))
                    m_MonkeyRenderer[i].materials[j].SetFloat("_TintSlider", _tint);
            }
        }
    }
}
