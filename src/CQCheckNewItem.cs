/*
 * Shows lockGo when any index from 1 to count has saveKey1 stored as 1 but saveKey2 not, and hides
 * it otherwise, rechecking each time the object is enabled.
 */
using UnityEngine;

public class CQCheckNewItem : MonoBehaviour
{
    public string saveKey1;
    public string saveKey2;
    public int count;

    public GameObject lockGo;
    void Start()
    {
        CheckNew();
    }


    private void OnEnable()
    {
        CheckNew();
    }


    public void CheckNew()
    {
        lockGo.SetActive(false);

        for (int i = 1; i <= count; i++)
        {
            // A key never saved reads as 0.
            if (ES3.Load<int>(saveKey1 + i, 0) == 1 && ES3.Load<int>(saveKey2 + i, 0) == 0)
            {
                lockGo.SetActive(true);
                return;
            }
        }
    }
}
