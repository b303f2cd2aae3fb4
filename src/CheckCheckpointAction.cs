
/// <summary>
/// Passes Key to every listed Checkpoint, calling UnCheck when Uncheck is set and Check otherwise,
/// then finishes in the same call.
/// </summary>
public class CheckCheckpointAction : NodeCompleteAction
{
    public Checkpoint[] checkpoint;
    public bool Uncheck;
    public int Key;

    public override string GetTypeName()
    {
        return "检测点/解锁检查点";
    }

    public override void OnComplete()
    {
        for (int i = 0; i < checkpoint.Length; i++)
            if (Uncheck)
                checkpoint[i].UnCheck(Key);
            else
                checkpoint[i]?.Check(Key);

        FinishActing = true;
    }
}
