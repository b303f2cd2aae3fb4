/*
 * Asset holding the same text in three language fields, each edited in a multi-line text area.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MultiLanguage/Text")]
public class MultiLanguageText : ScriptableObject
{
    [TextArea]
    public string CN_Text;
    [TextArea]
    public string EN_Text;
    [TextArea]
    public string JP_Text;
}
