using System;
using UniRx;
using UnityEngine;
using Zenject;

public class TalkManager : ITalkManager
{
    [Inject] private CommandHandler _ch;

    public void ShowTalk(TalkInfoBase talk, IObservable<Unit> callback)
    {
        // TalkInfoBase holds no lines, so the talk is only logged.
        Debug.Log(talk.name);
        // Queued behind the node sequence that showed the talk.
        if (callback != null)
        {
            _ch.ExecuteCommand(callback, CommandHandler.ExecuteType.AddToQueue);
        }
    }
}
