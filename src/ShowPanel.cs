/*
 * Button handler that activates the given panel and clears the IsSlide flag on LevelPanelManager.
 */
using UnityEngine;

public class ShowPanel : MonoBehaviour {

    public void OnShowPanelClick(GameObject panel)
    {
        panel.SetActive(true);
        LevelPanelManager.instance.IsSlide = false;
    }
}
