using System;
using UnityEngine;

/// <summary>
/// Marks a string field as holding the name of a value of the given enum.
/// </summary>
public class EnumAttribute : PropertyAttribute
{
    public readonly Type m_EnumType;

    public EnumAttribute(Type i_EnumType)
    {
        m_EnumType = i_EnumType;
    }
}
