/*
 * On each enable, with a one-in-three chance, activates one randomly chosen object from gos. Both
 * int Range calls exclude their upper bound.
 */
using System;
using UnityEngine;

public class CQRandomActiveGo : MonoBehaviour
{
    public GameObject[] gos;
    private void OnEnable()
    {
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            gos[UnityEngine.Random.Range(0, gos.Length)].SetActive(true);
        }
    }
}
