/*
 * Keeps the selected language, Chinese by default, and writes its enum index (Chinese 0, English
 * 1, Japanese 2) to the _CL property of every material under Resources/Materials/MultiMat, loading
 * that list on the first call only.
 */
using UnityEngine;
public class GameLanguageManager
{
    public enum SupportedLanguage
    {
        Chinese,
        English,
        Japanese
    }

    public SupportedLanguage CurrentLanguage;

    private Material[] multiMat;

    public GameLanguageManager()
    {
        CurrentLanguage = SupportedLanguage.Chinese;
    }
    
    public void SetCurrentLanguage(SupportedLanguage language)
    {
        CurrentLanguage = language;
        if (multiMat == null)
        {
            multiMat = Resources.LoadAll<Material>("Materials/MultiMat");
        }
        
        foreach (var mat in multiMat)
        {
            mat.SetInt("_CL",(int)CurrentLanguage);
        }
    }
}
