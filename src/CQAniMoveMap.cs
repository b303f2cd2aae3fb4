/// <summary>
/// On node completion, moves the view to moveTo over time and sets FinishActing.
/// </summary>
public class CQAniMoveMap : NodeCompleteAction
{
	public int moveTo;
	public float time;
	public override string GetTypeName(){
		return "沙雕系/定位到地图页面";
	}

	public override void OnComplete() 
	{
		BagCon.instance.gmc.MoveGame(moveTo,time);

		FinishActing = true;
	}
}
