/*
 * Deletes temporary SQL data, either for every save slot or only for SaveSlotId, then reapplies
 * object activation from the data that remains.
 */
using UnityEngine;
using Zenject;

public class ClearLevelSQLData : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;

    public bool ClearAll;
    public int SaveSlotId;

    public override string GetTypeName()
    {
        return "数据相关/清除关卡数据";
    }

    public override void OnComplete()
    {
        if(ClearAll)
            _sh.DeleteAllTempData();
        else
            _sh.DeleteTempData(SaveSlotId);
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
