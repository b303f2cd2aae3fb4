/*
 * Applies the configured alpha threshold to the sibling Image once at Start, so clicks on pixels
 * below that alpha do not hit it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAlphaHitTestMinimumThreshold : MonoBehaviour
{
    public float AlphaHitTestMinimumThreshold;

    void Start()
    {
        transform.GetComponent<Image>().alphaHitTestMinimumThreshold = AlphaHitTestMinimumThreshold;
    }
}
