using DRAVATRO_LayerWindow;
using TMPro;

/// <summary>
/// A message with a title and a text, closed by its button or Back.
/// </summary>
public class MessagePopup : Window
{
    public TextMeshProUGUI m_Title;
    public TextMeshProUGUI m_Text;

    public void SetInfoPopup(string i_Title, string i_Text)
    {
        m_Title.text = i_Title;
        m_Text.text = i_Text;
    }

    public void OnClick_Close()
    {
        Close();
    }

    public override bool OnBackButton()
    {
        OnClick_Close();
        return true;
    }
}
