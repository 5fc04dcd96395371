/*
 * Fills a progress image from the value passed to SetProgression; the static fields hold the next
 * window and scene.
 */
using DaltaZo;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingParalaxWindow : DRAVATRO_LayerWindow.Window
{
    public static WindowID.ID m_NextWindow = WindowID.ID.None;
    public static SceneID.ID m_NextScene;

    public Image m_ProgressImage;

    public void SetProgression(float mProgression)
    {
        m_ProgressImage.fillAmount = mProgression;
    }
}
