/*
 * Holds item and ending sprites and text tables, published through a static instance that is also
 * set in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CQ : MonoBehaviour 
{
	public static CQ instance;
	public Sprite[] items;
	public Sprite[] ends;
	public TextAsset itemts;
	public string[] iteminfo;
	public TextAsset endts;
	public string[] endInfo;

	void Awake()
	{
	    instance = this;
	}

	void OnEnable()
	{
		instance = this;
	}
	void Start () 
	{
		if(!Application.isEditor)
			DontDestroyOnLoad(this.gameObject);
		instance = this;
		// Each line holds one index; int.Parse accepts a trailing '\r' as whitespace.
		iteminfo = itemts.text.Split(new char[] {'\n'});
		endInfo = endts.text.Split(new char[] {'\n'});
	}

	public int GetItemIndexSpriteIndex(int index)
	{
		return int.Parse(iteminfo[index]);
	}
	public int GetEndIndexSpriteIndex(int index)
	{
		return int.Parse(endInfo[index]);
	}
}
