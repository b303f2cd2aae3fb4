/// <summary>
/// A single Check returning whether a node's completion condition holds.
/// </summary>
public interface INodeCompletionCheck
{
    bool Check();
}
