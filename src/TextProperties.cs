/*
 * Wraps a single text colour, set by the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class TextProperties
{
    public Color color;

    public TextProperties(Color m_color)
    {
        color = m_color;
    }
}
