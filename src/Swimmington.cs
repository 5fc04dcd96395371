/*
 * Drives the intro fish's visuals and hooks. At start it swaps every non-eye material on the main
 * renderer for the day or night material, depending on the current level. SetTint sets _TintSlider
 * on every non-eye material of the fish renderers. The other public methods forward to the game
 * manager, the pool and the audio manager.
 */
using UnityEngine;
using System.Collections.Generic;
using RenneVan;

public class Swimmington : MonoBehaviour
{
    public Material m_DayMaterial;
    public Material m_NightMaterial;
    public Renderer m_Renderer;
    public List<Renderer> m_FishRenderer = new List<Renderer>();

	// Use this for initialization
	void Start ()
    {
        ChangeMaterial();
	}

    public void OnIntroAnimationDone()
    {
        Singleton<GameManager>.Instance.IntroAnimationDone();
    }

    public void OnIntroFearFx()
    {
        GameObject l_GO = Singleton<PoolManager>.Instance.GetObjectForType("fxIntroFear", false);
        // With worldPositionStays false the effect keeps its local values, so it sits at its local
        // offset under this object.
        l_GO.transform.SetParent(this.transform, false);
    }

    public void SetTint(float _tint)
    {
        for(int i = 0; i < m_FishRenderer.Count; i++)
        {
            // Reading Renderer.materials gives this renderer its own material instances, so the
            // tint affects only these fish.
            for (int j = 0; j < m_FishRenderer[i].materials.Length; j++)
            {
                if(!(m_FishRenderer[i].materials[j].name.Contains("_eye")))
                    m_FishRenderer[i].materials[j].SetFloat("_TintSlider", _tint);
            }
        }
    }

   
    void ChangeMaterial()
    {

        Material l_Material = m_DayMaterial;

      
        if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (int)LevelID.Night)
        {
            l_Material = m_NightMaterial;
        }

        // Renderer.materials returns a copy of the array, so the swaps take effect only once the
        // array is assigned back below.
        Material[] l_Materials = m_Renderer.materials;
        for (int i = 0; i < l_Materials.Length; i++)
        {
            if (!l_Materials[i].name.Contains("_eye"))
                l_Materials[i] = l_Material;
        }
        m_Renderer.materials = l_Materials;
        

    }

    public void PlaySurpriseSound()
    {
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_goldfish_alert, null);

    }
}
