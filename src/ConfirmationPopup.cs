using System;
using DRAVATRO_LayerWindow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with a title, a text and an optional icon. Accepting calls callback_Accept, then closes;
/// cancelling only closes. Back is left to the window below.
/// </summary>
public class ConfirmationPopup : Window
{
    public TextMeshProUGUI m_Title;
    public TextMeshProUGUI m_Text;
    public Image m_Icon;

    public Action callback_Accept;

    public void SetInfoPopup(string i_Title, string i_Text)
    {
        m_Title.text = i_Title;
        m_Text.text = i_Text;
        m_Icon.gameObject.SetActive(false);
    }

    public void SetInfoPopup(string i_Title, string i_Text, Sprite i_Icon)
    {
        SetInfoPopup(i_Title, i_Text);
        m_Icon.sprite = i_Icon;
        m_Icon.gameObject.SetActive(true);
    }

    public void OnClick_Accept()
    {
        Close();
        if (callback_Accept != null)
        {
            callback_Accept();
        }
    }

    public virtual void OnClick_Cancel()
    {
        Close();
    }
}
