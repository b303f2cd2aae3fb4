/*
 * Drives the game's screens. It spawns scene and feature prefabs under their own root objects
 * through the Zenject container and switches which of the menu, select, game and win/die panels is
 * active. It also fades its own Image for black-screen transitions. After each spawn,
 * ReSetActivation visits every ActivationRecorder under the three roots. Win and Die show an
 * ending image and clear the spawned content once its one-second fade-in finishes.
 */
using DG.Tweening;
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Zenject;

public class GameSceneManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently woken instance.
    /// </summary>
    public static GameSceneManager instance;

    [SerializeField] private GameObject SceneRoot;
    [SerializeField] private GameObject FeatureRoot;
    [SerializeField] private GameObject UIRoot;

    private Image img;
    public GameObject menuPanel, selectPanel, gamePanel, winOrDieRoot;

    [Inject] private DiContainer _container;
    [Inject] private LevelManager lm;
    #region 变色
    public Color dimianColor, qiangbiColor;
    public Color[] color1, color2;

    #endregion

    public Checkpoint removeAds;

    public bool islayanjing;

    public ItemPanelManager ipm;

    public GameObject setPanel, setBtn, gameGameObject, tipBtn, levelText;

    /// <summary>
    /// Seconds that canShow stays false after reset; with the default 120, showing is allowed again
    /// two minutes after the call.
    /// </summary>
    public int time = 120;

    public bool canShow = true;
    /// <summary>
    /// Clears canShow and schedules timer by name with Invoke. Calling reset again before it fires
    /// queues a second timer rather than restarting the first.
    /// </summary>
    public void reset() {

        canShow = false;
        Invoke("timer", time);
    }
    private void timer() {
        canShow = true;
    }
    private void Awake()
    {
        instance = this;

        ASCSDKInterface.Instance.Init();

        // ShowBlackScreen fades this Image, so an Image must sit on the same GameObject.
        img = GetComponent<Image>();

        ASCSDKInterface.Instance.ShowBanner();

        ReSetActivation();
    }
    private void Start()
    {
        ShowMenu();
    }

    public void ReSetActivation()
    {
        // Union merges the three descendant sets and drops duplicates. Only objects carrying an
        // ActivationRecorder are kept, and each one is asked to CheckActivation once.
        foreach (var n in
            SceneRoot.Descendants().Union(FeatureRoot.Descendants())
                .Union(UIRoot.Descendants()).Where(n => n.GetComponent<ActivationRecorder>())
                .Select(n => n.GetComponent<ActivationRecorder>()))
        {
            n.CheckActivation();
        }
    }

    /// <summary>
    /// Fades in over FadeTime seconds, awaits ActionWhenBlack while the screen is covered, fades
    /// out, then awaits ActionWhenFinish. Either action may be null and is then skipped. Waits are
    /// rounded up to whole milliseconds, so a FadeTime of 0.0015 waits 2 ms.
    /// </summary>
    public async Task ShowBlackScreen(IObservable<Unit> ActionWhenBlack, IObservable<Unit> ActionWhenFinish,
        float FadeTime)
    {
        // Blocking raycasts for the whole transition keeps clicks from reaching the UI behind the
        // image until the method ends.
        img.raycastTarget = true;
        img.DOFade(1, FadeTime).SetEase(Ease.InQuad);
        await Task.Delay(Mathf.CeilToInt(FadeTime * 1000));
        if (ActionWhenBlack != null)
            await ActionWhenBlack;
        img.DOFade(0, FadeTime).SetEase(Ease.OutQuad);
        await Task.Delay(Mathf.CeilToInt(FadeTime * 1000));
        if (ActionWhenFinish != null)
            await ActionWhenFinish;
        img.raycastTarget = false;
    }

    public async Task ShowFeature(GameObject Feature)
    {
        // Each call adds another instance under FeatureRoot without removing earlier ones;
        // CloseCurrentFeature destroys all of them.
        _container.InstantiatePrefab(Feature, FeatureRoot.transform);
        ReSetActivation();
    }

    public async Task CloseCurrentFeature()
    {
        FeatureRoot.Children().Destroy();
    }

    public async Task ShowScene(SceneInfoBase scene)
    {
        // Existing scene and feature children are destroyed before the new scene prefab is placed
        // under SceneRoot.
        ClearRoots();
        GameObject Scene = _container.InstantiatePrefab(scene.SceneGo, SceneRoot.transform);
        _container.Inject(Scene);
        ReSetActivation();
    }

    public void ShowMenu() {
        gamePanel.SetActive(false);
        menuPanel.SetActive(true);
        selectPanel.SetActive(false);
        winOrDieRoot.SetActive(false);
    }
    public void ShowSelectPanel() {
        gamePanel.SetActive(false);
        menuPanel.SetActive(false);
        selectPanel.SetActive(true);
        winOrDieRoot.SetActive(false);
    }
    public void ShowGamePanel() {
        // Writes the current level number into the first child of LevelText before the panel is
        // shown.
        gamePanel.transform.Find("LevelText").GetChild(0).GetComponent<Text>().text = lm.nowlevel.ToString();
        gamePanel.SetActive(true);
        // Children are picked by index (0 on, 2 off), so the order of gamePanel's children
        // matters.
        gamePanel.transform.GetChild(0).gameObject.SetActive(true);
        gamePanel.transform.GetChild(2).gameObject.SetActive(false);
        winOrDieRoot.SetActive(false);
        menuPanel.SetActive(false);
        selectPanel.SetActive(false);
    }
    public void BackMenu() {
        ClearRoots();
        ShowMenu();
    }
    public void ExitGame() {
        if (!ASCSDKInterface.Instance.SDKExit()) Application.Quit();
    }
    public void Win(int sp) {
        // Alpha starts at 0 so the DOFade below fades the ending image in over one second. When
        // the fade finishes, the scene and feature roots are emptied.
        winOrDieRoot.transform.Find("Win").Find("mask/结局图").GetComponent<Image>().color = new Color(1, 1, 1, 0);
        gamePanel.transform.Find("SetBtn").gameObject.SetActive(false);
        gamePanel.transform.Find("TipBtn").gameObject.SetActive(false);
        gamePanel.transform.Find("LevelText").gameObject.SetActive(false);
        winOrDieRoot.transform.Find("Win").Find("mask/结局图").GetComponent<Image>().DOFade(1, 1).OnComplete(() => {
            ClearRoots();
        });
        // The ending sprite is chosen by using sp as an index into CQ.instance.ends.
        winOrDieRoot.transform.Find("Win").Find("mask/结局图").GetComponent<Image>().sprite = CQ.instance.ends[sp];
        winOrDieRoot.transform.Find("Win").gameObject.SetActive(true);
        winOrDieRoot.transform.Find("Die").gameObject.SetActive(false);
        winOrDieRoot.SetActive(true);
    }
    public void Die(int sp) {
        // Die fades a CanvasGroup rather than a single Image, so everything under Die fades in
        // together.
        winOrDieRoot.transform.Find("Die").GetComponent<CanvasGroup>().alpha = 0;
        winOrDieRoot.transform.Find("Die").GetComponent<CanvasGroup>().DOFade(1, 1).OnComplete(() => {
            ClearRoots();
        });

        gamePanel.transform.Find("SetBtn").gameObject.SetActive(false);
        gamePanel.transform.Find("TipBtn").gameObject.SetActive(false);
        gamePanel.transform.Find("LevelText").gameObject.SetActive(false);
        winOrDieRoot.transform.Find("Die").Find("mask/结局图").GetComponent<Image>().sprite = CQ.instance.ends[sp];

        winOrDieRoot.transform.Find("Win").gameObject.SetActive(false);
        winOrDieRoot.transform.Find("Die").gameObject.SetActive(true);
        winOrDieRoot.SetActive(true);
    }
    public void NextBtn() {
        lm.NextLevel();
        ShowGamePanel();
  
    }
    public void ResBtn() {
        // Turning child 0 off and on in the same call fires OnDisable then OnEnable on its
        // components before the level is loaded again with lm.nowlevel.
        gamePanel.transform.GetChild(0).gameObject.SetActive(false);
        gamePanel.transform.GetChild(0).gameObject.SetActive(true);
        lm.LoadLevel(lm.nowlevel);
    }
    public void HideSetTipBtn() {
        gamePanel.SetActive(false);
    }
    public void LayjColor() {
        // Flips the flag and enables the Animator at menuPanel's bg/lyj only while the flag is
        // true.
        islayanjing = !islayanjing;
        if (islayanjing) {
            menuPanel.transform.Find("bg/lyj").GetComponent<Animator>().enabled = true;
        } else {
            menuPanel.transform.Find("bg/lyj").GetComponent<Animator>().enabled = false;
        }
    }
    public void 游戏结束时的一个方法() {
        setPanel.SetActive(false);
        setBtn.SetActive(false);
        gameGameObject.SetActive(false);
        tipBtn.SetActive(false);
        levelText.SetActive(false);
    }

    /// <summary>
    /// Only SceneRoot and FeatureRoot children are destroyed; UIRoot content stays.
    /// </summary>
    private void ClearRoots()
    {
        SceneRoot.Children().Destroy();
        FeatureRoot.Children().Destroy();
    }
}
