/*
 * Empties every listed legacy UI Text and TextMeshPro text, then finishes immediately; both lists
 * must be non-null.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class ClearTextAction : NodeCompleteAction
{
    public List<Text> text;
    public List<TMP_Text> tmpText;

    public override string GetTypeName()
    {
        return "密码相关/清空文字";
    }

    public override void OnComplete()
    {
        foreach (var t in text)
            t.text = string.Empty;
        foreach (var t in tmpText)
            t.text = string.Empty;
        FinishActing = true;
    }
}
