/*
 * Handles the rewarded-video offer on the lose panel. DieLookAd plays a video through the ad SDK.
 * On success it reveals the first tip of the current set that is not yet unlocked and shows it in
 * the tip popup. Unlocked tips are tracked per tip in ES3 keys built from cqpm's savekey, nowIndex
 * and the tip position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
public class CQWinOrDiePanel : MonoBehaviour
{

    public CQTipPanelManager cqpm;
    public TipsManager tipsManager;
    public GameObject tip;
    [Inject] TalkingDataController tdc;
    void Start()
    {
        // The tip popup stays hidden until a reward reveals it.
        tip.SetActive(false);
    }

    public void DieLookAd()
    {
        cqpm.H();

        if (ASCSDKInterface.Instance.GetVideoFlag())
        {
            // The callback is registered before ShowVideo and cleared after one result, so a later
            // video does not rerun it.
            ASCSDKInterface.Instance.OnVideoCallBack = (status) =>
            {
                if (status == CallBackStatus.SUCCESS)
                {
                    tdc.OnEvent("激励视频");
                    print("统计数据发送完成");
                    // Tips are walked in order and the loop stops at the first locked one. For
                    // example, with tips 0 and 1 saved, tip 2 is unlocked and shown; if all are
                    // saved, nothing is shown.
                    for (int i = 0; i < cqpm.nowtipsCount; i++)
                    {
                        if (ES3.Load<int>("tips" + tipsManager.nowLevel, 0) == 0)
                        {
                            ES3.Save<int>("tips" + tipsManager.nowLevel, 1);
                        }
                        if (ES3.Load<int>(cqpm.savekey + cqpm.nowIndex + "_" + i, 0) == 0)
                        {
                            ES3.Save<int>(cqpm.savekey + cqpm.nowIndex + "_" + i, 1);

                            tip.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = cqpm.nowleveltips[i];
                            tip.SetActive(true);

                            break;
                        }
                    }
                }
                ASCSDKInterface.Instance.OnVideoCallBack = null;
            };
            ASCSDKInterface.Instance.ShowVideo();
        }
        else
        {
            GamePanelManager.instance.ShowMessage("广告加载失败，请检查网络");
        }
    }
}
