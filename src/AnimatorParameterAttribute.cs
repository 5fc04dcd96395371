using UnityEngine;

/// <summary>
/// Marks a string field as the name of a parameter of the Animator held in the named field.
/// </summary>
public class AnimatorParameterAttribute : PropertyAttribute
{
    public readonly string m_AnimatorField;

    public AnimatorParameterAttribute(string i_AnimatorField)
    {
        m_AnimatorField = i_AnimatorField;
    }
}
