/*
 * Contract for showing a talk; TalkManager queues the callback observable after logging it.
 */
using System;
using UniRx;

public interface ITalkManager
{
    void ShowTalk(TalkInfoBase talk, IObservable<Unit> callback);
}
