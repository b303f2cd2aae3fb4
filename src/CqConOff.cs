/// <summary>
/// On node completion, clears BagCon's ismove flag and sets FinishActing.
/// </summary>
public class CqConOff : NodeCompleteAction
{
	
	public override string GetTypeName(){
		return "沙雕系/禁止场景移动操作";
	}

	public override void OnComplete() 
	{
		BagCon.instance.ismove =false;

		FinishActing = true;
	}
}
