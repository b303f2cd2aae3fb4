/*
 * Deletes all stored SQL data, then has the scene manager reapply object activation so the scene
 * matches the emptied store.
 */
using UnityEngine;
using Zenject;

public class ClearAllSQLData : NodeCompleteAction
{
    [Inject] SQLHandler _sh;
    [Inject] GameSceneManager _gsm;

    public override string GetTypeName()
    {
        return "数据相关/清除所有数据";
    }

    public override void OnComplete()
    {
        _sh.DeleteAllData();
        _gsm.ReSetActivation();
        FinishActing = true;
    }
}
