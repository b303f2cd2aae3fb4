/*
 * Wraps TalkingDataGA analytics as a Zenject-managed service: Initialize starts a session with the
 * Id and Channel from the injected Settings and registers the device ID as an anonymous account.
 * The OnEvent overloads send custom events, and Dispose ends the session. The constructor only
 * stores the settings, so nothing reaches TalkingDataGA until Zenject calls Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;
using System;

public class TalkingDataController : IInitializable, IDisposable
{
    TDGAAccount account;
    private Settings _st;
    public TalkingDataController(Settings settings)
    {
        _st = settings;
    }

    public void Initialize()
    {
        MonoBehaviour.print("talkingData初始化");
        TalkingDataGA.OnStart(_st.Id, _st.Channel);
        account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        account.SetAccountType(AccountType.ANONYMOUS);    //ANONYMOUS是匿名，REGISTERED是已注册
    }

    /// <summary>
    /// 自定义事件
    /// </summary>
    /// <param name="EventName">事件名称</param>
    public void OnEvent(string EventName)
    {
        // Sends an empty parameter dictionary rather than null for events without parameters.
        TalkingDataGA.OnEvent(EventName, new Dictionary<string, object>());
    }

    /// <summary>
    /// 自带参数的事件
    /// </summary>
    /// <param name="EventName">事件名字</param>
    /// <param name="EventDic">参数集</param>
    public void OnEvent(string EventName, Dictionary<string, string> EventDic)
    {
        // Copies the values into a new object-valued dictionary, the type TalkingDataGA.OnEvent
        // takes here; a null EventDic throws.
        Dictionary<string, object> EventDictionary = EventDic.ToDictionary(n => n.Key, n => n.Value as object);
        TalkingDataGA.OnEvent(EventName, EventDictionary);
    }

    /// <summary>
    /// 自带数字参数的事件
    /// </summary>
    /// <param name="EventName">事件名字</param>
    /// <param name="EventDic">数字类型的参数</param>
    public void OnEvent(string EventName, Dictionary<string, int> EventDic)
    {
        // Same conversion, boxing each int.
        Dictionary<string, object> EventDictionary = EventDic.ToDictionary(n => n.Key, n => n.Value as object);
        TalkingDataGA.OnEvent(EventName, EventDictionary);
    }

    public void Dispose()
    {
        TalkingDataGA.OnEnd();
    }

    /// <summary>
    /// Serializable so Unity can store it in inspector-edited fields.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public string Id;
        public string Channel;
    }
}
