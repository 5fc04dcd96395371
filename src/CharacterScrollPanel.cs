using UnityEngine;

/// <summary>
/// One character in the character selector.
/// </summary>
public class CharacterScrollPanel : MonoBehaviour
{
    public void SetupPanel(CharacterSelectorWindow i_Window, CharacterSelectorWindow.CharacterData i_Data)
    {
        throw new System.NotImplementedException();
    }
}
