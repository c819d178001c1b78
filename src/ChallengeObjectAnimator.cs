/*
 * Caches the object's Animator in Awake and fires its "challenge" trigger on StartAnimation.
 */
using UnityEngine;

public class ChallengeObjectAnimator : MonoBehaviour
{

    private Animator anim;

    private void Awake()
    {
        anim = gameObject.GetComponent<Animator>();
    }

    public void StartAnimation()
    {
        anim.SetTrigger("challenge");
    }

}
