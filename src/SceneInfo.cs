/// <summary>
/// Level scene asset that adds its number; Scenes.Level fills Level, name and SceneGo.
/// </summary>
public class SceneInfo : SceneInfoBase
{
    public int Level;
}
