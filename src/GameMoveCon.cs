/*
 * Slides the game view between three horizontal pages and stores the current one in nowMoveIndex,
 * which CQUseItem reads for its page check. Start picks the page offset bjz from the screen's
 * aspect ratio, then moves to the current page. MoveBtn steps one page left or right and blocks
 * the arrow buttons until the tween ends. The two-argument MoveGame jumps straight to a page over
 * a given time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMoveCon : MonoBehaviour
{
    /// <summary>
    /// Horizontal offset of pages 0 and 2 from the centre page at x=0.
    /// </summary>
    public float bjz;
    public int nowMoveIndex = 1;
    public Transform gameRoot;
    public GameObject rightBtn;
    public GameObject leftBtn;
    /// <summary>
    /// Tween time in seconds for moves made with the buttons.
    /// </summary>
    float speed = 0.4f;
    public float v;
    /// <summary>
    /// True while a tween runs; MoveBtn ignores clicks meanwhile.
    /// </summary>
    bool onMove;



    void Start()
    {
        v = 0;
        print(Screen.width);
        print(Screen.height);
        // v is the short side divided by the long side, so it works for either orientation; for
        // example, 1080x1920 gives 0.5625.
        if (Screen.width > Screen.height)
        {
            v = (float)Screen.height / Screen.width;

        }
        else if (Screen.height > Screen.width)
        {
            v = (float)Screen.width / Screen.height;
        }
        else
        {
            // A square screen leaves v at 0, which matches none of the ratios below and falls to
            // the 600 default.
            bjz = 600;
        }
        v = float.Parse(v.ToString("#0.0000"));
        // Ratios within 0.03 are checked in order, so overlaps go to the first match: 0.58 matches
        // 0.5625 (600) before 0.6 (575).
        if (Mathf.Abs(0.5f - v) <= 0.03f)
        {
            bjz = 640;
        }
        else if (Mathf.Abs(0.5625f - v) <= 0.03f)
        {
            bjz = 600;
        }
        else if (Mathf.Abs(0.625f - v) <= 0.03f)
        {
            bjz = 560;
        }
        else if (Mathf.Abs(0.6f - v) <= 0.03f)
        {
            bjz = 575;
        }
        else if(Mathf.Abs(0.4615f - v) <= 0.03f)
        {
            bjz = 640;
        }
        else
        {
            bjz = 600;
        }
        MoveGame();

    }



    //往左往右切换界面按钮
    public void MoveBtn(int i)
    {
        if (onMove)
        {
            return;
        }
        if (!BagCon.instance.ismove)
        {
            return;
        }
        // The buttons and their first children stop taking clicks; BtnOn restores them when the
        // tween completes.
        leftBtn.GetComponent<Image>().raycastTarget = false;
        leftBtn.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        rightBtn.GetComponent<Image>().raycastTarget = false;
        rightBtn.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        SoundController.instance.PlaySoundEffect(SoundController.instance.acs[0], false,0.64f);
        // Pages run from 0 to 2; a step past either end is ignored.
        if (nowMoveIndex + i >= 0 && nowMoveIndex + i <= 2)
        {
            nowMoveIndex += i;
            MoveGame();
        }
    }

    void BtnOn()
    {
        leftBtn.GetComponent<Image>().raycastTarget = true;
        leftBtn.transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
        rightBtn.GetComponent<Image>().raycastTarget = true;
        rightBtn.transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
    }

    /// <summary>
    /// Each page tweens gameRoot to bjz, 0 or -bjz and hides the arrow that would lead past the
    /// edge. An index outside 0 to 2 matches no case and does nothing.
    /// </summary>
    public void MoveGame()
    {
        switch (nowMoveIndex)
        {
            case 0:
                onMove = true;
                gameRoot.DOLocalMoveX(bjz, speed).OnComplete(() =>
                {
                    onMove = false;
                    BtnOn();
                });
                leftBtn.SetActive(false);
                rightBtn.SetActive(true);
                break;
            case 1:
                onMove = true;
                gameRoot.DOLocalMoveX(0, speed).OnComplete(() =>
                {
                    onMove = false;
                    BtnOn();
                });
                leftBtn.SetActive(true);
                rightBtn.SetActive(true);
                break;
            case 2:
                onMove = true;
                gameRoot.DOLocalMoveX(-bjz, speed).OnComplete(() =>
                {
                    onMove = false;
                    BtnOn();
                });
                leftBtn.SetActive(true);
                rightBtn.SetActive(false);
                break;

        }
    }
    /// <summary>
    /// Same moves over the caller's time t, but the tween does not call BtnOn, and nowMoveIndex is
    /// set to i after the move starts.
    /// </summary>
    public void MoveGame(int i,float t)
    {
        switch (i)
        {
            case 0:
                onMove = true;
                gameRoot.DOLocalMoveX(bjz, t).OnComplete(() =>
                {
                    onMove = false;
                });
                leftBtn.SetActive(false);
                rightBtn.SetActive(true);
                break;
            case 1:
                onMove = true;
                gameRoot.DOLocalMoveX(0, t).OnComplete(() =>
                {
                    onMove = false;
                });
                leftBtn.SetActive(true);
                rightBtn.SetActive(true);
                break;
            case 2:
                onMove = true;
                gameRoot.DOLocalMoveX(-bjz, t).OnComplete(() =>
                {
                    onMove = false;
                });
                leftBtn.SetActive(true);
                rightBtn.SetActive(false);
                break;

        }
        nowMoveIndex = i;
    }


}
