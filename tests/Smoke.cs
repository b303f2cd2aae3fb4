using Xunit;
public class Smoke
{
    [Fact]
    public void Starts()
    {
        World.Start();
        System.Console.WriteLine(string.Join("\n", World.Log));
        World.NoExceptions();
    }
}
