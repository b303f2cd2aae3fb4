/*
 * Starts a talk through the talk manager, handing over the optional Callback controller's
 * observable, and finishes as soon as ShowTalk returns.
 */
using UnityEngine;
using Zenject;

public class ShowTalkAction : NodeCompleteAction
{
    [Inject] ITalkManager _tm;

    public TalkInfoBase talk;
    public NodeController Callback;

    public override string GetTypeName()
    {
        return "对话/显示对话";
    }

    public override void OnComplete()
    {
        _tm.ShowTalk(talk, Callback ? Callback.GetObservable() : null);
        FinishActing = true;
    }
}
