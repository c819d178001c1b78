/*
 * Global access point whose static instance, set in Awake, carries the inform pop-up flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EventSystemManager : MonoBehaviour
{
    public static EventSystemManager instance;

    public bool informPopUpIsActive;

    private void Awake()
    {
        instance = this;
    }
}
