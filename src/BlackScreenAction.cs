/*
 * Runs a black screen transition through the scene manager with FadeTime. It passes observables of
 * the optional in-screen and after-finish node controllers, null when unassigned, and finishes
 * only when that awaited call returns.
 */
using Zenject;

public class BlackScreenAction : NodeCompleteAction
{
    [Inject] GameSceneManager _gsm;

    public NodeController ActionInBlackScreen;
    public NodeController ActionAfterFinish;
    public float FadeTime;

    public override string GetTypeName()
    {
        return "黑屏";
    }

    public async override void OnComplete()
    {
        await _gsm.ShowBlackScreen(ActionInBlackScreen ? ActionInBlackScreen.GetObservable() : null,
            ActionAfterFinish ? ActionAfterFinish.GetObservable() : null, FadeTime);
        FinishActing = true;
    }
}
