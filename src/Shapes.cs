/*
 * Numbers nine shape kinds explicitly from 1, so no member equals the default zero.
 */
using System;

[Serializable]
public enum Shapes
{
    Circle = 1,
    Rectangle = 2,
    Square = 3,
    Hexagon = 4,
    Triangle = 5,
    Pentagon = 6,
    Cube = 7,
    Rhombus = 8,
    Parallelogram = 9
}
