/*
 * Makes this object draggable: while it is pressed, Update moves it to the pointer's world
 * position, keeping its starting depth. On release, if its local position lies within wucha of
 * toPoint, ActionAfterFinish's completion check runs. Whether or not it reached the target, the
 * object snaps back to where it started.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using Zenject;

public class CQtuozhuangToPoint: MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public NodeController ActionAfterFinish;
    Vector3 startpos;
    Vector3 startlocapos;
    public Vector2 toPoint;
    /// <summary>
    /// Largest local-space distance from toPoint that still counts as a hit.
    /// </summary>
    public float wucha = 1;
    bool isgs;
    Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        startpos = transform.position;
        startlocapos = transform.localPosition;
        if (cam == null)
        {
            // The null-conditional lets a missing camera path fall through to Camera.main.
            cam = GameObject.Find("SceneCanvas/SceneCamera")?.GetComponent<Camera>();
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
            // Keeps the start z so dragging moves the object only in x and y.
            transform.position = new Vector3(targetPos.x, targetPos.y, startpos.z);

        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isgs = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isgs = false;
        // Uses localPosition, so toPoint is in the parent's space. Example: toPoint (50,20), wucha
        // 1 and a drop at (50.6,20) give 0.6, which counts.
        if (Vector2.Distance(transform.localPosition, toPoint) < wucha)
        {
            if (ActionAfterFinish != null)
            {
                ActionAfterFinish.CheckCompletion();
            }
        }
        // Always returns to the start position, even after a hit.
        transform.localPosition = startlocapos;
    }

 
}
