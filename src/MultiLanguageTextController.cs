/*
 * Shows a MultiLanguageText in the language chosen by GameLanguageManager on the text component of
 * the same object. SetText stores the text and applies it, OnEnable reapplies the stored text, and
 * SetTextLanguage can be called again to refresh after the language changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MultiLanguageTextController : MonoBehaviour
{
    [Inject]
    GameLanguageManager _glm;

    public MultiLanguageText Text; // 当代码没有执行SetText(text),由OnEnable调用执行

    private void OnEnable()
    {
        if (Text != null)
            SetText(Text);
    }

    public void SetText(MultiLanguageText text)
    {
        // A null argument keeps the previously stored text instead of clearing it.
        if (text == null)
            return;

        Text = text;

        SetTextLanguage();
    }

    public void SetTextLanguage()
    {
        if (Text == null)
            return;

        // A TMP_Text takes priority; the legacy Text is written only when no TMP_Text is present,
        // and with neither component nothing is changed.
        var textTMP = GetComponent<TMP_Text>();
        var text = GetComponent<Text>();

        // A language not handled by these cases leaves the displayed text as it was.
        switch (_glm.CurrentLanguage)
        {
            case GameLanguageManager.SupportedLanguage.Chinese:
                {
                    if (textTMP != null)
                    {
                        textTMP.text = Text.CN_Text;
                    }
                    else if (text != null)
                    {
                        text.text = Text.CN_Text;
                    }
                };
                break;
            case GameLanguageManager.SupportedLanguage.English:
                {
                    if (textTMP != null)
                    {
                        textTMP.text = Text.EN_Text;
                    }
                    else if (text != null)
                    {
                        text.text = Text.EN_Text;
                    }
                }; break;
            case GameLanguageManager.SupportedLanguage.Japanese:
                {
                    if (textTMP != null)
                    {
                        textTMP.text = Text.JP_Text;
                    }
                    else if (text != null)
                    {
                        text.text = Text.JP_Text;
                    }
                }; break;
        }

        // Rebuilds the parent's layout immediately so content-sized containers fit the new string
        // in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.parent as RectTransform);
    }
}
