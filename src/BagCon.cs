/*
 * Keeps the player's bag as a list of item ids plus one crafting slot, with 999 meaning empty, and
 * draws them on five UI slots: child 0 for crafting, children 1 to 4 for the bag. Start reorders
 * the slots before Init hides them by index. Other scripts use the static instance, editing items
 * or hcItem and then calling UpdateShow to redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BagCon : MonoBehaviour {
	public static BagCon instance;
	public GameMoveCon gmc;
	public Transform bagRoot;
	public List<int> items;
	public Transform getRoot;
	public int maxcount=4;
	/// <summary>
	/// Item in the crafting slot, 999 when empty.
	/// </summary>
	public int hcItem=999;
	/// <summary>
	/// Id of the slot being pressed, 999 when none.
	/// </summary>
	public int selectItem=999;
	public bool selecthc;
	public bool ismove=true;
	/// <summary>
	/// Recipes as {a, b, result}; a recipe of any other length is ignored.
	/// </summary>
	public int[] hecheng1;
	public int[] hecheng2;
	public int[] hecheng3;
	public SpriteRenderer dimian;
	public SpriteRenderer[] qiangbi;
	public SpriteRenderer[] qiangjiao;
	[Inject]
	GameSceneManager gsm;

	public bool duseDieOrWin;
    public bool isCon;

    void Start () {
		// The canvas and raycaster let the slots draw above the scene and receive pointer presses.
		gameObject.AddComponent<Canvas>();
		
		transform.GetComponent<Canvas>().overrideSorting = true;
		transform.GetComponent<Canvas>().sortingLayerName = "Scene";
		transform.GetComponent<Canvas>().sortingOrder = 99;
		
		gameObject.AddComponent<GraphicRaycaster>();
		
		InitNewBag();
		
		maxcount=4;
		gmc = transform.parent.Find("MoveCon").GetComponent<GameMoveCon>();
		instance = this;
		Init();
    }

    void Init()
	{
		// One index tints both floor and walls, so color2 needs at least as many entries as
		// color1.
		int colorIndex = Random.Range(0,gsm.color1.Length);
		dimian.color = gsm.color1[colorIndex];
		for (int i = 0; i < qiangbi.Length; i++)
		{
			qiangbi[i].color = gsm.color2[colorIndex];
		}
		
		for (int i = 0; i < 5; i++)
		{
			bagRoot.GetChild(i).gameObject.SetActive(false);
		}
		
		items = new List<int>();
	}
	
	public void GetItem(int item)
	{
		// With a full bag the item is not added, but the pickup popup below still shows it.
		if(items.Count < maxcount)
		{
			items.Add(item);
			UpdateShow(item);
		}
		
		
		getRoot.GetChild(0).GetChild(1).GetComponent<Image>().sprite = CQ.instance.items[item];
		getRoot.gameObject.SetActive(true);
	}

	
	public void UpdateShow(int item)
	{
		
		// For items {3, 8}, slots 1 and 2 show sprites 3 and 8 and slots 3 and 4 stay hidden; each
		// slot's child 0 is its drag image, kept hidden until pressed.
		for (int i = 0; i < maxcount; i++)
		{
			print(i+1);
			bagRoot.GetChild(i+1).gameObject.SetActive(false);
		}
		for (int i = 0; i < items.Count; i++)
		{
			bagRoot.GetChild(i+1).GetComponent<Image>().enabled=true;
			bagRoot.GetChild(i+1).GetComponent<BagItem>().itemid =  items[i];
			bagRoot.GetChild(i+1).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
			bagRoot.GetChild(i+1).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
			bagRoot.GetChild(i+1).GetChild(0).gameObject.SetActive(false);
			bagRoot.GetChild(i+1).gameObject.SetActive(true);
		}
		bagRoot.GetChild(0).gameObject.SetActive(false);
		if(hcItem!=999)
		{
			bagRoot.GetChild(0).GetComponent<Image>().enabled=true;
			bagRoot.GetChild(0).GetComponent<BagItem>().itemid =  hcItem;
			bagRoot.GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[hcItem];
			bagRoot.GetChild(0).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[hcItem];
			bagRoot.GetChild(0).GetChild(0).gameObject.SetActive(false);
			bagRoot.GetChild(0).gameObject.SetActive(true);
		}
	}

	public void UseItem(int iid=999)
	{
		
		int useitem = selectItem;
		if(iid!=999)
			useitem = iid;
		
		if(items.Contains(useitem))
		{
			// A press begun on the crafting slot clears that slot only, leaving the bag copy.
			if(selecthc && hcItem == useitem)
			{
				hcItem=999;
				bagRoot.GetChild(0).gameObject.SetActive(false);
			}
			else
			{
				// Removes the first match and redraws only the bag slots, so using 3 from {3, 8}
				// leaves 8 in slot 1.
				items.Remove(useitem);
				for (int i = 0; i < maxcount; i++)
				{
					bagRoot.GetChild(i+1).gameObject.SetActive(false);
				}
				for (int i = 0; i < items.Count; i++)
				{
					bagRoot.GetChild(i+1).GetComponent<Image>().enabled=true;
					bagRoot.GetChild(i+1).GetComponent<BagItem>().itemid =  items[i];
					bagRoot.GetChild(i+1).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
					bagRoot.GetChild(i+1).GetChild(0).GetComponent<Image>().sprite = CQ.instance.items[items[i]];
					bagRoot.GetChild(i+1).GetChild(0).gameObject.SetActive(false);
					bagRoot.GetChild(i+1).gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if(hcItem == useitem)
			{
				hcItem=999;
				bagRoot.GetChild(0).gameObject.SetActive(false);
			}
		}
		
		selectItem=999;
		
	}

	public bool IsHaveItem(int id)
	{
		// Ignores the crafting slot.
		return items.Contains(id);
	}
	
	public GameObject moveConRoot;
	public GameObject BagRoot;
	public void WinOrDieHidePanel()
	{
		moveConRoot.SetActive(false);
		BagRoot.SetActive(false);
	}

	private void InitNewBag()
	{
		// Puts i5 first so that index i+1 addresses bag entry i.
		bagRoot.Find("i5").SetSiblingIndex(0);
		bagRoot.Find("i1").SetSiblingIndex(1);
		bagRoot.Find("i2").SetSiblingIndex(2);
		bagRoot.Find("i3").SetSiblingIndex(3);
		bagRoot.Find("i4").SetSiblingIndex(4);
	}
}
