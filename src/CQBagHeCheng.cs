/*
 * Turns a trigger area into a drop zone for dragged bag slots. The triggers only mark that
 * something overlaps; Update acts on the next mouse release, using BagCon's selectItem and
 * selecthc to return the crafting item to the bag, move a bag item into the crafting slot, or
 * craft from the three recipes. Each craft saves a per-item flag under itemislock plus the result
 * id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CQBagHeCheng : MonoBehaviour {
	//背包中的某格视角有与此范围接触点 等待放手 如果为道具 去执行则尝试删除并刷新
	public bool iscan;
	//true 为合成栏
	public bool isHCItem;
	GameSceneManager gsm;

	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if(iscan )
		{
			if(Input.GetMouseButtonUp(0))
			{
				print(BagCon.instance.selectItem);
				//从合成栏拖动道具
				if(BagCon.instance.selecthc)
				{
					// This check runs on any drop zone, so releasing a crafting-slot item anywhere
					// returns it to the bag when there is room.
					if(BagCon.instance.selectItem!=999)
					{
						//放入背包
						if(BagCon.instance.items.Count<BagCon.instance.maxcount && BagCon.instance.hcItem!=999)
						{
							BagCon.instance.items.Add(BagCon.instance.hcItem);
							BagCon.instance.hcItem=999;
							BagCon.instance.UpdateShow(1);

						}
					print("从合成到普通格子");
					}
				}
				//从背包拖动道具到合成栏
				else if(isHCItem)	
				{
					if(BagCon.instance.selectItem!=999)
					{
						//直接放入合成
						if(BagCon.instance.hcItem==999)
						{
							// An empty crafting slot simply takes the dragged item out of the bag.
							BagCon.instance.hcItem = BagCon.instance.selectItem;
							BagCon.instance.items.Remove(BagCon.instance.selectItem);
							BagCon.instance.UpdateShow(1);	
						}
						//删除之前合成栏道具并合成道具
						else
						{
							// Each recipe is {a, b, result}; only the pair is listed, so a 2 and 4
							// pair crafts item 7 in either order, since the held item is removed
							// from the pair before looking for the dragged one.
							List<int> recipe1 = new List<int>();
							if(BagCon.instance.hecheng1.Length==3)
							{
								recipe1.Add(BagCon.instance.hecheng1[0]);
								recipe1.Add(BagCon.instance.hecheng1[1]);
							}
							

							List<int> recipe2 = new List<int>();
							if(BagCon.instance.hecheng2.Length==3)
							{
								recipe2.Add(BagCon.instance.hecheng2[0]);
								recipe2.Add(BagCon.instance.hecheng2[1]);
							}
							
							List<int> recipe3 = new List<int>();
							if(BagCon.instance.hecheng3.Length==3)
							{
								recipe3.Add(BagCon.instance.hecheng3[0]);
								recipe3.Add(BagCon.instance.hecheng3[1]);
							}

							bool crafted=false;
						
							// Recipes are tried in order and crafted stops later ones once one
							// matches; a recipe matches when the held item is one ingredient and
							// the dragged item is the other.
							if(BagCon.instance.hecheng1.Length==3 && recipe1.Contains(BagCon.instance.hcItem))
							{
								recipe1.Remove(BagCon.instance.hcItem);
								if(recipe1.Contains(BagCon.instance.selectItem))
								{
									// Removing the ingredient first frees a bag place, so GetItem
									// can add the result even when the bag was full.
									BagCon.instance.items.Remove(BagCon.instance.selectItem);
									// The crafting slot is emptied and redrawn a frame later; the
									// saved value 1 marks the result as unlocked.
									StartCoroutine(ZeroHCItem());
									BagCon.instance.GetItem(BagCon.instance.hecheng1[2]);
									ES3.Save("itemislock"+BagCon.instance.hecheng1[2],1);
									crafted=true;
								}
							}
							if (BagCon.instance.hecheng2.Length==3 &&  !crafted && recipe2.Contains(BagCon.instance.hcItem))
							{
								recipe2.Remove(BagCon.instance.hcItem);

								if(recipe2.Contains(BagCon.instance.selectItem))
								{
									BagCon.instance.items.Remove(BagCon.instance.selectItem);
									StartCoroutine(ZeroHCItem());
									BagCon.instance.GetItem(BagCon.instance.hecheng2[2]);
									

									ES3.Save("itemislock"+BagCon.instance.hecheng2[2],1);
									
									print("合成道具图鉴解锁");


									crafted=true;
								}
							}
							if (BagCon.instance.hecheng3.Length==3 && !crafted && recipe3.Contains(BagCon.instance.hcItem))
							{
								recipe3.Remove(BagCon.instance.hcItem);
								
								
								if(recipe3.Contains(BagCon.instance.selectItem))
								{
									BagCon.instance.items.Remove(BagCon.instance.selectItem);
									StartCoroutine(ZeroHCItem());
									BagCon.instance.GetItem(BagCon.instance.hecheng3[2]);
									
									ES3.Save("itemislock"+BagCon.instance.hecheng3[2],1);

								}
							}
						}
					print("放入合成");
					}
				}
				
				// Every release ends the drop, matched or not.
				iscan=false;
			}
		}


		
	}

	/// <summary>
	/// Any entering collider arms the zone; it is not checked to be a drag image.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		print(col.name);
		iscan = true;
		
	}

	public IEnumerator Up()
	{
		yield return 0;
		
		iscan=false;
		
	}
	
	public IEnumerator ZeroHCItem()
	{
		yield return 0;
		BagCon.instance.hcItem=999;
		BagCon.instance.UpdateShow(1);
	}

	/// <summary>
	/// Leaving before release disarms the zone.
	/// </summary>
	void OnTriggerExit2D(Collider2D col)
	{
		
		iscan=false;
		print("退出使用范围");
	}
}
