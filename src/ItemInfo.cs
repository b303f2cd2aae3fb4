/*
 * ItemInfoBase asset type that the editor's asset menu can create under "ItemInfo".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ItemInfo")]
public class ItemInfo : ItemInfoBase
{
}
