/*
 * Camera settings as enums; CameraMode ends with None, so an unset value is Rear.
 */
namespace TBEasyWebCam
{
    public enum CameraOrientation
    {
        LandscapeLeft,
        Portrait,
        LandscapeRight,
        PortraitUpsideDown
    }

    public enum CameraMode
    {
        Rear,
        Front,
        None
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
    /// <summary>
    /// Single-bit values allow OR-ing, but without [Flags] a mix such as HD | FullHD (3) prints as
    /// 3.
    /// </summary>
    public enum FocusMode
    {
        Off,
        TapToFocus = 1,
        AutoFocus = 2,
        SoftFocus = 4,
        MacroFocus = 8
    }
    public enum ResolutionMode : byte
    {
        HD = 0x01,
        FullHD = 0x02,
        HighestResolution = 0x04,

        MediumResolution = 0x08,
        LowestResolution = 0x10,
        CustomResolution = 0x20,

    }
}
