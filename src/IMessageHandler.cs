/// <summary>
/// Lets MessageManager ask a handler whether it has finished and whether it shows.
/// </summary>
public interface IMessageHandler
{
    bool IsFinish();
    bool IsShowing();
}
