/*
 * Shows an image message: ShowMessage fills the text and image, subscribes to the button and shows
 * the object, and a click runs the message's action, hides it and marks it finished. It starts
 * hidden and registers with MessageManager in Start, and unregisters on destroy.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ImageMessageController : MonoBehaviour, IImageMessageHandler, IMessageHandler
{
    [Inject]
    MessageManager _mm;

    public Text MessageText;
    public Image Image;
    public Button Button;

    CompositeDisposable _cd = new CompositeDisposable();

    bool isFinish;
    public bool IsFinish()
    {
        return isFinish;
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void ShowMessage(MessageManager.ImageMessage message)
    {
        MessageText.text = message.Message;
        Image.sprite = message.sprite;
        Button.OnClickAsObservable().Subscribe(_ =>
        {
            message.ClickAction?.Invoke();
            gameObject.SetActive(false);
            isFinish = true;
            // Clearing drops this subscription, so the next ShowMessage does not stack a second
            // click handler.
            _cd.Clear();
        }).AddTo(_cd);

        // Set after subscribing and before showing, so IsFinish is false while the dialog is up.
        isFinish = false;
        gameObject.SetActive(true);
    }

    void Start()
    {
        gameObject.SetActive(false);
        _mm.SetCurrentImageMessageHandler(this);
    }

    private void OnDestroy()
    {
        _mm.DropCurrentImageMessageHandler(this);
    }
}
