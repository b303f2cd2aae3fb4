/*
 * On start, shows an interstitial ad through ASCSDKInterface when its flag allows it and removeAds
 * is incomplete, logs a TalkingData event, then deactivates its own GameObject.
 */
using UnityEngine;
using Zenject;

public class ShowIntersect : MonoBehaviour
{

    [Inject]
    TalkingDataController tdc;
    // Use this for initialization
    void Start()
    {
        if (ASCSDKInterface.Instance.GetIntersFlag() && !GameSceneManager.instance.removeAds.IsComplete)
        {
            ASCSDKInterface.Instance.ShowInters();
            tdc.OnEvent("显示插页广告");
            print("统计数据发送完成");
        }
        this.gameObject.SetActive(false);
    }
}
