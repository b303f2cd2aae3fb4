/*
 * Routes two kinds of broker messages, two-choice and image, to whichever handler is currently
 * registered for that kind. Each received message becomes a coroutine observable. That observable
 * is passed to CommandHandler.ExecuteCommand together with the message's own ExecuteType. The
 * coroutine fails if no handler is registered or it is already showing. Otherwise it shows the
 * message and emits it every frame until the handler reports it finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class MessageManager : IInitializable
{
    [Inject] private CommandHandler _ch;

    public class TwoChoiceMessage
    {
        public string Message;
        public string ChoiceATitle;
        public Action ChoiceAAction;
        public string ChoiceBTitle;
        public Action ChoiceBAction;

        public CommandHandler.ExecuteType ExecuteType;
    }

    public class ImageMessage
    {
        public string Message;
        public Sprite sprite;
        public Action ClickAction;

        public CommandHandler.ExecuteType ExecuteType;
    }

    private ITwoChoiceMessageHandler CurrentTwoChoiceMessageHandler;
    private IImageMessageHandler CurrentImageMessageHandler;

    public void Initialize()
    {
        // Initialize must run before anything is published, since MessageBroker.Default does not
        // replay earlier messages.
        MessageBroker.Default.Receive<TwoChoiceMessage>().Subscribe(message =>
        {
            _ch.ExecuteCommand(Observable
                .FromCoroutine<TwoChoiceMessage>(observer => ShowTwoChoiceMessage(observer, message)).AsUnitObservable(),
                message.ExecuteType);
        });
        MessageBroker.Default.Receive<ImageMessage>().Subscribe(message =>
        {
            _ch.ExecuteCommand(Observable.FromCoroutine<ImageMessage>(observer => ShowImageMessage(observer, message)).AsUnitObservable(),
                message.ExecuteType);
        });
    }

    /// <summary>
    /// Both failure cases report a NullReferenceException through OnError and end before
    /// ShowMessage, so a busy handler is never handed a second message. The message is emitted once
    /// per frame while waiting and once more before completion, so a handler that finishes at once
    /// still produces one OnNext.
    /// </summary>
    public IEnumerator ShowTwoChoiceMessage(IObserver<TwoChoiceMessage> observer,TwoChoiceMessage message)
    {
        if (CurrentTwoChoiceMessageHandler == null)
        {
            observer.OnError(new NullReferenceException("No Message Handler Subscribe"));
            yield break;
        }

        if (CurrentTwoChoiceMessageHandler.IsShowing())
        {
            observer.OnError(new NullReferenceException("Message Handler Already Acting"));
            yield break;
        }
        CurrentTwoChoiceMessageHandler.ShowMessage(message);
        while (!CurrentTwoChoiceMessageHandler.IsFinish())
        {
            observer.OnNext(message);
            yield return null;
        }
        observer.OnNext(message);
        observer.OnCompleted();
    }

    /// <summary>
    /// Same checks and per-frame emission as ShowTwoChoiceMessage, using the image handler.
    /// </summary>
    public IEnumerator ShowImageMessage(IObserver<ImageMessage> observer,ImageMessage message)
    {
        if (CurrentImageMessageHandler == null)
        {
            observer.OnError(new NullReferenceException("No Message Handler Subscribe"));
            yield break;
        }

        if (CurrentImageMessageHandler.IsShowing())
        {
            observer.OnError(new NullReferenceException("Message Handler Already Acting"));
            yield break;
        }
        CurrentImageMessageHandler.ShowMessage(message);
        while (!CurrentImageMessageHandler.IsFinish())
        {
            observer.OnNext(message);
            yield return null;
        }
        observer.OnNext(message);
        observer.OnCompleted();
    }

    /// <summary>
    /// The first registrant wins: a second handler is ignored until the current one is dropped.
    /// </summary>
    public void SetCurrentTwoChoiceMessageHandler(ITwoChoiceMessageHandler handler)
    {
        if (CurrentTwoChoiceMessageHandler == null)
        {
            CurrentTwoChoiceMessageHandler = handler;
        }
    }

    /// <summary>
    /// Only the registered handler can clear the slot, so a stale handler dropping itself cannot
    /// remove a newer one.
    /// </summary>
    public void DropCurrentTwoChoiceMessageHandler(ITwoChoiceMessageHandler handler)
    {
        if (CurrentTwoChoiceMessageHandler == handler)
        {
            CurrentTwoChoiceMessageHandler = null;
        }
    }

    /// <summary>
    /// Same first-wins rule as for two-choice handlers.
    /// </summary>
    public void SetCurrentImageMessageHandler(IImageMessageHandler handler)
    {
        if (CurrentImageMessageHandler == null)
        {
            CurrentImageMessageHandler = handler;
        }
    }

    public void DropCurrentImageMessageHandler(IImageMessageHandler handler)
    {
        if (CurrentImageMessageHandler == handler)
        {
            CurrentImageMessageHandler = null;
        }
    }
}
