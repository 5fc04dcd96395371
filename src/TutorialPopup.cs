using System;
using DRAVATRO_LayerWindow;
using UnityEngine;

/// <summary>
/// Shows a tutorial page and waits for the action it asks for.
/// </summary>
public class TutorialPopup : Window
{
    public Action OnTutoCompleted;

    public void Show(TutorialManager.TutorialInfo i_Info)
    {
        throw new NotImplementedException();
    }

    public void SetGoal(GameObject i_Goal, float i_Angle, Transform i_Parent)
    {
        throw new NotImplementedException();
    }

    public void ActionDetectedCallback(TutorialManager.InputAction i_Action)
    {
        throw new NotImplementedException();
    }
}
