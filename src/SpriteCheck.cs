/*
 * Completion check that passes when the shown sprite is the same asset as CorrectSprite, reading
 * the Image if one is assigned and otherwise the SpriteRenderer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密码检查
/// 给密码本身所绑定的组件，比如图片或者文字
/// </summary>
public class SpriteCheck : MonoBehaviour, INodeCompletionCheck, INodeControllerComponent
{
    public Image image; // Image 和 SpriteRenderer 二选一
    public SpriteRenderer spriteRenderer;

    public Sprite CorrectSprite; // 密码

    public bool Check()
    {
        // The Image wins whenever both are assigned.
        if (image)
            return image.sprite == CorrectSprite;

        return spriteRenderer.sprite == CorrectSprite;
    }

    public string GetTypeName()
    {
        return "密码相关/图片检测";
    }
}
