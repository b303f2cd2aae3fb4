/*
 * Holds one flag, slideEnable, true unless changed.
 */
using UnityEngine;

public class PanelController : MonoBehaviour
{
    public bool slideEnable = true;
}
