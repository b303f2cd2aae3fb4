/// <summary>
/// Message handler that shows an ImageMessage, as ImageMessageController does.
/// </summary>
public interface IImageMessageHandler : IMessageHandler
{
    void ShowMessage(MessageManager.ImageMessage message);
}
