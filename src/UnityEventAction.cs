/*
 * Invokes the serialized UnityEvent's listeners synchronously, then finishes in the same call.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventAction : NodeCompleteAction
{
    public UnityEvent events;

    public override string GetTypeName()
    {
        return "挂载事件并触发";
    }

    public override void OnComplete()
    {
        events.Invoke();
        FinishActing = true;
    }
}
