// Plain stand-in for the ad SDK: calls are logged; whether ads are ready and how a video ends are settings.
using System;
using UnityEngine;

public enum CallBackStatus
{
    SUCCESS,
    FAILED
}

public class ASCSDKInterface
{
    static ASCSDKInterface instance;

    // Settings go back to their defaults on FrameLoop.Reset: the instance is made anew.
    static ASCSDKInterface()
    {
        FrameLoop.Resetting += () => instance = null;
    }

    public static ASCSDKInterface Instance => instance ??= new ASCSDKInterface();

    public bool VideoReady = true;
    public bool IntersReady = true;
    public CallBackStatus VideoResult = CallBackStatus.SUCCESS;
    public Action<CallBackStatus> OnVideoCallBack;

    public void Init()
    {
        Debug.Log("ASCSDK Init");
    }

    public void ShowBanner()
    {
        Debug.Log("ASCSDK ShowBanner");
    }

    public void ShowInters()
    {
        Debug.Log("ASCSDK ShowInters");
    }

    public bool SDKExit()
    {
        Debug.Log("ASCSDK SDKExit");
        return false;
    }

    public bool GetVideoFlag()
    {
        return VideoReady;
    }

    public bool GetIntersFlag()
    {
        return IntersReady;
    }

    public void ShowVideo()
    {
        Debug.Log("ASCSDK ShowVideo: " + (VideoResult == CallBackStatus.SUCCESS ? "SUCCESS" : "FAILED"));
        OnVideoCallBack?.Invoke(VideoResult);
    }
}
