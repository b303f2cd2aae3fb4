// Plain stand-in for the TalkingData analytics SDK: every call is logged with its values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AccountType
{
    ANONYMOUS,
    REGISTERED
}

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channel)
    {
        Debug.Log("TalkingDataGA.OnStart " + appId + " " + channel);
    }

    public static string GetDeviceId()
    {
        string id = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("TalkingDataGA.GetDeviceId " + id);
        return id;
    }

    /// <summary>
    /// Nothing reaches TalkingData's servers; the event only goes to the Unity log.
    /// </summary>
    public static void OnEvent(string name, Dictionary<string, object> values)
    {
        string text = values == null ? "" : string.Join(", ", values.Select(v => v.Key + "=" + v.Value));
        Debug.Log("TalkingDataGA.OnEvent " + name + " {" + text + "}");
    }

    public static void OnEnd()
    {
        Debug.Log("TalkingDataGA.OnEnd");
    }
}

public class TDGAAccount
{
    public string Id;

    public static TDGAAccount SetAccount(string id)
    {
        Debug.Log("TDGAAccount.SetAccount " + id);
        return new TDGAAccount { Id = id };
    }

    public void SetAccountType(AccountType type)
    {
        Debug.Log("TDGAAccount.SetAccountType " + Id + " " + type);
    }
}
