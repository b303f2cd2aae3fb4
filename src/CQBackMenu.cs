/*
 * On node completion, shows the menu through the injected scene manager, then sets FinishActing.
 */
using Zenject;


public class CQBackMenu : NodeCompleteAction
{
	[Inject]
	GameSceneManager gsm;
	public override string GetTypeName(){
		return "沙雕系/返回开始界面";
	}

	public override void OnComplete() 
	{
		gsm.ShowMenu();
		gsm.游戏结束时的一个方法();
		FinishActing = true;
	}
}
