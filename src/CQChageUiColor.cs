/*
 * On node completion, enabling sets the image colour and makes it clickable; disabling only stops
 * clicks and keeps the colour.
 */
using UnityEngine.UI;


public class CQChageUiColor : NodeCompleteAction
{
	public Image image;
	public UnityEngine.Color toColor;
	public bool on;

	public override string GetTypeName(){
		return "沙雕系/改变ui颜色和是否可点击";
	}

	public override void OnComplete() 
	{
		if(on)
		{
			image.color = toColor;
			image.raycastTarget = true;
		}
		else{
			image.raycastTarget = false;
		}
		FinishActing = true;
	}
}
