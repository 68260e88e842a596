/*
 * Each member's integer is fixed: Zero is 7, Out is 5 and Null is 0.
 */
using System;
namespace SuperOverGame
{
    [Serializable]
    public enum SuperOverNumber
    {
        Out =5,
        Zero=7,
        One=1,
        Two=2,
        Three=3,
        Four=4,
        Six=6,
        Null=0
    }
}
