/*
 * Switches between an item panel and an end panel, each with its own button; the button of the
 * panel being shown turns white and the other grey. Enabling the object always opens the end
 * panel, and SwitchPanel alternates using a flag that each show method sets to point at the other
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionsPanelChange : MonoBehaviour {
    public Transform itemBtn;
    public Transform endBtn;
    public Transform ItemPanel;
    public Transform EndPanel;

    void Start () {
		
	}

    void OnEnable() {
        // Sets showEndPanelNext to false, so the first SwitchPanel call after enabling shows the
        // item panel.
        ShowEndPanel();
    }

    // Update is called once per frame
    void Update () {
		
	}
    /// <summary>
    /// 显示物品栏
    /// </summary>
    void ShowItemPanel() {
        showEndPanelNext = true;
        itemBtn.GetComponent<Image>().color = Color.white;
        // Half-intensity grey marks the button of the hidden panel.
        endBtn.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
        ItemPanel.gameObject.SetActive(true);
        EndPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示成就
    /// </summary>
    void ShowEndPanel() {
        showEndPanelNext = false;
        endBtn.GetComponent<Image>().color = Color.white;
        itemBtn.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
        ItemPanel.gameObject.SetActive(false);
        EndPanel.gameObject.SetActive(true);
    }

    Vector3 pos0 = new Vector3(-90f, 0, 0);
    Vector3 pos1 = new Vector3(90f, 0, 0);
    /// <summary>
    /// OnEnable replaces this starting value before any SwitchPanel call.
    /// </summary>
    bool showEndPanelNext = true;
    public void SwitchPanel() {
        if (showEndPanelNext) {
            ShowEndPanel();
        }
        else {
            ShowItemPanel();
        }
    }
}
