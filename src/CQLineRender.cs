/*
 * Lets the player draw a trail from this object. A press while targetisSelf is active in the
 * hierarchy shows the TrailRenderer, and Update then moves it to the pointer each frame. On
 * release, if the line's end lies within wucha of toPoint in this object's local space,
 * ActionAfterFinish's completion check runs. The line is then hidden, cleared and put back at the
 * local origin.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using Zenject;

public class CQLineRender : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    Transform parent;
    public NodeController ActionAfterFinish;
    Vector3 startpos;
    Vector3 startlocapos;
    public Vector2 toPoint;
    /// <summary>
    /// Largest distance, in local units, that still counts as reaching toPoint.
    /// </summary>
    public float wucha = 1;
    /// <summary>
    /// True between press and release; Update drives the line only then.
    /// </summary>
    bool isgs;
    Camera cam;

    public string sortLayer;
    public int sortOrder;
    public TrailRenderer line;
    public GameObject targetisSelf;


    // Start is called before the first frame update
    void Start()
    {
        // Hidden until the first press.
        line.gameObject.SetActive(false);
        startpos = transform.position;
        startlocapos = transform.localPosition;
        if (cam == null)
        {
            // The SceneCanvas/SceneCamera camera is used when found; Camera.main is the fallback.
            cam = GameObject.Find("SceneCanvas/SceneCamera").GetComponent<Camera>();
            if (cam == null)
            {
                cam = Camera.main;
            }
        }
    }
    private void Update()
    {
        if (isgs)
        {
            Vector3 targetPos = cam.ScreenToWorldPoint(Input.mousePosition);
            // Keeps this object's start z so the line stays on its plane and only x and y follow
            // the pointer.
            line.transform.position = new Vector3(targetPos.x, targetPos.y, startpos.z);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses are ignored while targetisSelf is inactive in the hierarchy.
        if (!targetisSelf.activeInHierarchy)
        {
            return;
        }
        isgs = true;
        line.gameObject.SetActive(true);
        // Clearing removes the previous stroke's points so each press draws a fresh trail.
        line.Clear();
        if (line.transform.parent != transform)
        {
            // The line is parented here so its localPosition on release is measured in the same
            // space as toPoint.
            line.transform.parent = transform;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isgs = false;
        // Example: toPoint (100,0), wucha 1 and a line end at (100.5,0) give distance 0.5, which
        // is under 1, so the check runs.
        if (Vector2.Distance(line.transform.localPosition, toPoint) < wucha)
        {
            if (ActionAfterFinish != null)
            {
                ActionAfterFinish.CheckCompletion();
            }
        }
        line.gameObject.SetActive(false);
        line.Clear();
        // Resetting to the origin stops the next press from drawing a jump from the old end point.
        line.transform.localPosition = Vector3.zero;
    }



}
