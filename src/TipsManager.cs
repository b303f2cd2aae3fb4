/*
 * Exposes the injected LevelManager's nowlevel; reading nowLevel before injection throws, as lm is
 * still null.
 */
using UnityEngine;
using Zenject;

public class TipsManager : MonoBehaviour
{
    [Inject] LevelManager lm;

    public int nowLevel => lm.nowlevel;
}
