namespace TBEasyWebCam.CallBack
{
    /// <summary>
    /// Used by EasyWebcam when camera is started
    /// </summary>
    public delegate void EasyWebCamStartedDelegate();

    /// <summary>
    /// Used by EasyWebcam when camera is stoped
    /// </summary>
    public delegate void EasyWebCamStopedDelegate();

    /// <summary>
    /// Used by EasyWebcam when camera is captured new frame. (This delegat is invoked instead Update method of behaviour)
    /// </summary>
    public delegate void EasyWebCamUpdateDelegate();
}
