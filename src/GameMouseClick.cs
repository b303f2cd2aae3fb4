/*
 * On each left mouse button release, spawns a copy of clickgo under this object at the clicked
 * world point, keeping this object's own z.
 */
using UnityEngine;

public class GameMouseClick : MonoBehaviour
{
    public GameObject clickgo;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GameObject go = GameObject.Instantiate(clickgo, transform);
            go.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
    }
}
