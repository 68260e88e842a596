/*
 * Repeats the resolution, torch, flash and focus enums with the names and values used in
 * TBEasyWebCam, but as separate types, so moving a value across needs a cast.
 */
using UnityEngine;



namespace TBEasyWebCam.Setting
{
    public enum ResolutionMode : byte
    {
        HD = 0x01,
        FullHD = 0x02,
        HighestResolution = 0x04,
        MediumResolution = 0x08,
        LowestResolution = 0x10,
        CustomResolution = 0x20,

    }
    public enum TorchMode
    {
        Off,
        On
    }
    public enum FlashMode
    {
        Auto,
        On,
        Off
    }
    public enum FocusMode
    {
        Off,
        TapToFocus = 1,
        AutoFocus = 2,
        SoftFocus = 4,
        MacroFocus = 8
    }
}
