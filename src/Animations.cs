/*
 * Drives map icon and menu animations through one shared instance. Awake starts the icon loops at
 * random points. The two coroutines move or scale a RectTransform along an AnimationCurve until
 * their timer reaches 1.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Animations : MonoBehaviour
{
    public Animator workAnimator;
    public Animator homeAnimator;
    public Animator theaterAnimator;
    public Animator shopAnimator;
    public Animator ratingAnimator;
    public Animator topListAnimator;

    const string animationName = "mapIconAnimation";

    public Animator[] animators;

    public static Animations instance;

	void Awake () {
	    instance = this;
        // The array is rebuilt from the five fields on every Awake. ratingAnimator is left out, so
        // it gets no random start, and a null field here makes StartAnimations throw.
        animators = new Animator[5]{ workAnimator, homeAnimator, theaterAnimator, shopAnimator , topListAnimator };
	    StartAnimations();
	}

    public void StartAnimations()
    {
        foreach (Animator anim in animators)
        {            
            // A random normalized start time between 0 and 1 keeps the icons out of step with each
            // other.
            anim.Play(animationName, 0, UnityEngine.Random.value);
        }
    }

    public IEnumerator RectTransformAnimationCurve(RectTransform rect, AnimationCurve curve, Vector2 startPoint, Vector2 endPoint, 
        float speed)
    {
        var timer = 0f;
        rect.anchoredPosition = startPoint;

        while (true)
        {
            // The timer grows by speed times deltaTime, so speed 2 finishes in about half a
            // second. Speed must be positive or the loop never ends. LerpUnclamped lets curve
            // values outside 0 to 1 overshoot the end point.
            rect.anchoredPosition = Vector2.LerpUnclamped(startPoint, endPoint, curve.Evaluate(timer+=speed * Time.deltaTime));
            if (timer >= 1f)
                yield break;
            yield return null;
        }
    }

    public IEnumerator ScaleRectTransform(RectTransform rect, AnimationCurve curve, Vector3 startScale, Vector3 endScale, 
        float speed)
    {
        var timer = 0f;
        rect.transform.localScale = startScale;
        var trans = rect.GetComponent<Transform>();
        while (true)
        {
            trans.localScale = Vector3.LerpUnclamped(startScale, endScale, curve.Evaluate(timer += speed * Time.deltaTime));
            if (timer >= 1f)
                yield break;
            yield return null;
        }
    }

    public void StopAllAnimations()
    {
        workAnimator.enabled = false;
        homeAnimator.enabled = false;
        shopAnimator.enabled = false;
        theaterAnimator.enabled = false;
        ratingAnimator.enabled = false;
        topListAnimator.enabled = false;
    }

}
