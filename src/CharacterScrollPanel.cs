using TMPro;
using UnityEngine;

/// <summary>
/// One character in the character selector: its name and its health, attack and defence.
/// </summary>
public class CharacterScrollPanel : MonoBehaviour
{
    public TextMeshProUGUI m_Name;
    public TextMeshProUGUI m_Health;
    public TextMeshProUGUI m_Attack;
    public TextMeshProUGUI m_Defence;

    public void SetupPanel(CharacterSelectorWindow i_Window, CharacterSelectorWindow.CharacterData i_Data)
    {
        m_Name.text = i_Data.m_CharacterName;
        m_Health.text = i_Data.m_Health.ToString();
        m_Attack.text = i_Data.m_Attack.ToString();
        m_Defence.text = i_Data.m_Defence.ToString();
    }
}
