/*
 * Completion check that passes when the displayed string equals CorrectText exactly, case and
 * whitespace included, reading the legacy Text if assigned and otherwise the TMP_Text.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密码检查
/// 给密码本身所绑定的组件，比如图片或者文字
/// </summary>
public class TextCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    public Text text; // Text TMP_Text 二选一
    public TMP_Text tmpText;

    public string CorrectText; // 密码

    public bool Check()
    {
        if (text)
            return text.text == CorrectText;

        return tmpText.text == CorrectText;
    }

    public string GetTypeName()
    {
        return "密码相关/文字检测";
    }
}
