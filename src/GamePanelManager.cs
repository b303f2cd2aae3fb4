/*
 * Holds itself in a static instance set in Start and shows a message by writing it into the
 * panel's child "Text" and activating the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GamePanelManager : MonoBehaviour {

    public static GamePanelManager instance;
    public Transform messagePanel;

    // Use this for initialization
    void Start () {
        instance = this;
	}
	
    public void ShowMessage(string message)
    {
        messagePanel.Find("Text").GetComponent<Text>().text = message;
        messagePanel.gameObject.SetActive(true);
    }
}
