/*
 * Makes a bag slot draggable: pressing records its id in BagCon and swaps the slot image for its
 * child drag image, which follows the mouse until release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BagItem : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {

	Vector3 startpos;
	// Use this for initialization
	void Awake () {
		startpos = transform.position;
		if(cam == null)
		{
			// Prefers the scene canvas camera, else the main camera.
			GameObject camGo = GameObject.Find("SceneCanvas/SceneCamera");
			if(camGo != null)
				cam = camGo.GetComponent<Camera>();
			if(cam == null)
			{
				cam=Camera.main;
			}
		}
		z =transform.GetChild(0);
		itemid=999;
	}
	public bool isgs;
	public Transform z;
	public Vector3 v;
	public Camera cam;
	public int itemid;
	public bool isHeChengItem;
	public void OnPointerDown(PointerEventData eventData)
	{
		BagCon.instance.selectItem = itemid;
		if(isHeChengItem)
		{
			BagCon.instance.selecthc=true;
		}
		else
		{
			BagCon.instance.selecthc=false;
		}
		print(111);
		
		isgs=true;
		transform.GetComponent<Image>().enabled=false;
		z.gameObject.SetActive(true);
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		// Clearing waits a frame so drop zones polling mouse release in this frame still read
		// selectItem.
		StartCoroutine(Up());
		print(222);
	}
	
	public IEnumerator Up()
	{
		yield return 0;
		BagCon.instance.selectItem=999;
		isgs=false;
		transform.GetComponent<Image>().enabled=true;
		z.gameObject.SetActive(false);
		z.localPosition = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(isgs)
		{
			Vector3 m =cam.ScreenToWorldPoint(Input.mousePosition);
			// Keeps the depth the slot had at Awake, offset by v.
			z.position = new Vector3(m.x,m.y,startpos.z) + v ;
		}	
	}
}
