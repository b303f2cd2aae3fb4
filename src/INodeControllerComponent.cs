/// <summary>
/// Components a node controller holds report a type name through this.
/// </summary>
public interface INodeControllerComponent
{
    string GetTypeName();
}
