/*
 * Two-choice dialog that registers itself with the MessageManager at Start and unregisters on
 * destroy. ShowMessage fills the texts, subscribes both buttons and shows the panel. A click runs
 * that choice's action, hides the panel, marks it finished and clears both button subscriptions,
 * so a later message never fires an earlier message's actions.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MessageController : MonoBehaviour, ITwoChoiceMessageHandler, IMessageHandler
{
    [Inject]
    MessageManager _mm;

    public Text MessageText;
    public Text Button1Text;
    public Text Button2Text;
    public Button Button1;
    public Button Button2;

    CompositeDisposable _cd = new CompositeDisposable();

    bool isFinish; // 此确保下一条消息不会立即显示，因为当玩家操作了下一条消息所以这条消息不会立即销毁，导致下一条消息被覆盖
    public bool IsFinish()
    {
        return isFinish;
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    public void ShowMessage(MessageManager.TwoChoiceMessage message)
    {
        MessageText.text = message.Message;
        Button1Text.text = message.ChoiceATitle;
        Button2Text.text = message.ChoiceBTitle;

        Button1.OnClickAsObservable().Subscribe(_ =>
        {
            message.ChoiceAAction?.Invoke();
            gameObject.SetActive(false);
            isFinish = true;
            _cd.Clear();
        }).AddTo(_cd);
        Button2.OnClickAsObservable().Subscribe(_ =>
        {
            message.ChoiceBAction?.Invoke();
            gameObject.SetActive(false);
            isFinish = true;
            _cd.Clear();
        }).AddTo(_cd);

        // Reset before showing, so IsFinish stays false until one of the buttons is pressed.
        isFinish = false;
        gameObject.SetActive(true);
    }

    void Start()
    {
        // Starts hidden; IsShowing reports activeSelf, so the panel counts as showing only between
        // ShowMessage and a button click.
        gameObject.SetActive(false);
        _mm.SetCurrentTwoChoiceMessageHandler(this);
    }

    private void OnDestroy()
    {
        _mm.DropCurrentTwoChoiceMessageHandler(this);
    }
}
