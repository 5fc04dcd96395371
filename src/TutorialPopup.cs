using System;
using DRAVATRO_LayerWindow;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a tutorial page. A page with a Next button ends on that button; any other page ends on the
/// first action it detects (a tap, or stopping a flight). An ended page is marked shown and saved, the
/// popup closes and OnTutoCompleted is called. Pages that pause the game pause it while they show.
/// </summary>
public class TutorialPopup : Window
{
    public TextMeshProUGUI m_Title;
    public GameObject m_NextButton;
    public GameObject m_Arrow;

    public Action OnTutoCompleted;

    private TutorialManager.TutorialInfo m_Info;
    private bool m_Done = false;

    public void Show(TutorialManager.TutorialInfo i_Info)
    {
        m_Info = i_Info;
        m_Title.text = i_Info.GetTitle();
        m_NextButton.SetActive(i_Info.m_BtnNext);
        m_Arrow.SetActive(false);
        if (i_Info.m_PauseGame && GameManager.Exists())
        {
            GameManager.Instance.GamePaused = true;
        }
    }

    /// <summary>Points the arrow at the goal, turned by i_Angle degrees, and keeps it on i_Parent.</summary>
    public void SetGoal(GameObject i_Goal, float i_Angle, Transform i_Parent)
    {
        m_Arrow.SetActive(true);
        m_Arrow.transform.position = i_Goal.transform.position;
        m_Arrow.transform.SetParent(i_Parent, true);
        m_Arrow.transform.localRotation = Quaternion.Euler(0f, 0f, i_Angle);
    }

    public void ActionDetectedCallback(TutorialManager.InputAction i_Action)
    {
        if (!m_Done && !m_Info.m_BtnNext)
        {
            Complete();
        }
    }

    public void OnClick_Next()
    {
        if (!m_Done)
        {
            Complete();
        }
    }

    private void Complete()
    {
        m_Done = true;
        Singleton<TutorialManager>.Instance.SaveTutorial(m_Info.m_Id);
        if (m_Info.m_PauseGame && GameManager.Exists())
        {
            GameManager.Instance.GamePaused = false;
        }
        Close();
        if (OnTutoCompleted != null)
        {
            OnTutoCompleted();
        }
    }

    protected override void WindowClosed()
    {
        Destroy(m_Arrow);
    }

    /// <summary>Back is kept from the windows below while a page shows.</summary>
    public override bool OnBackButton()
    {
        return true;
    }
}
