/// <summary>
/// Message handler that shows a TwoChoiceMessage.
/// </summary>
public interface ITwoChoiceMessageHandler : IMessageHandler
{
    void ShowMessage(MessageManager.TwoChoiceMessage message);
}
