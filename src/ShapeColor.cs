/*
 * Ten serializable color values numbered from 1, with no zero member.
 */
using System;

[Serializable]
public enum ShapeColor
{
    Red = 1,
    Pink = 2,
    Orange = 3,
    Yellow = 4,
    Purple = 5,
    Green = 6,
    Blue = 7,
    Black = 8,
    White = 9,
    Brown = 10
}
