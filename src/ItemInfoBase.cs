/*
 * Abstract base for item assets with an ID, adding one sprite image.
 */
using UnityEngine;

public abstract class ItemInfoBase : ScriptableObjectWithID
{
    public Sprite ItemImage;
}
