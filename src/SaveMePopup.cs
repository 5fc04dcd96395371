using System;
using DRAVATRO_LayerWindow;
using TMPro;

/// <summary>
/// Offers the second chance: accepting calls callback_Accept, refusing calls callback_Cancel; both close.
/// </summary>
public class SaveMePopup : Window
{
    public TextMeshProUGUI m_Title;
    public TextMeshProUGUI m_Text;

    public Action callback_Accept;
    public Action callback_Cancel;

    public void SetInfoPopup(string i_Title, string i_Text)
    {
        m_Title.text = i_Title;
        m_Text.text = i_Text;
    }

    public void OnClick_Accept()
    {
        Close();
        if (callback_Accept != null)
        {
            callback_Accept();
        }
    }

    public void OnClick_Cancel()
    {
        Close();
        if (callback_Cancel != null)
        {
            callback_Cancel();
        }
    }

    public override bool OnBackButton()
    {
        OnClick_Cancel();
        return true;
    }
}
