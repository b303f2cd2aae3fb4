/*
 * Shows a counter as "n/7" in a TextMesh, copying the parent renderer's sorting, and hides the
 * parent one second after each enable.
 */
using UnityEngine;
using UniRx;
using System;

public class SpriteText : MonoBehaviour
{
    private int cnt = 0;

    private void OnEnable()
    {
        // The first enable shows "1/7"; each AddCnt call raises the next number shown.
        cnt++;
        var prt = transform.parent.GetComponent<Renderer>();
        var rdr = GetComponent<Renderer>();
        rdr.sortingLayerID = prt.sortingLayerID;
        rdr.sortingOrder = prt.sortingOrder;
        transform.GetComponent<TextMesh>().text = cnt + "/7";
        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
          {
              transform.parent.gameObject.SetActive(false);
              return;
          });
    }

    public void AddCnt()
    {
        cnt++;
    }
}
