/*
 * Plays the stage-unlock animation. Init places the animated object just left of the target
 * button, hides the target and builds an inactive screen blocker; it must run before
 * AnimationStart. AnimationStart moves the balloon and runs a coroutine. The coroutine blocks
 * input and scrolls the camera, then plays the Animator state after 0.5 s. At 2.9 s it reveals the
 * target. CancelAnimation applies that end state at once.
 */
using System.Collections;
using System.Collections.Generic;
using BriteVel;
using UnityEngine;

namespace MaisonGUI {
public class MinimapNewStaging : MonoCached
{
    private GameObject animationObject;
    private GameObject targetObject;
    private ScreenBlocker screenBlock;
    private Animator animation;

    private bool isAnim;

    public void Init(GameObject _animationObject, GameObject _targetObject)
    {
        screenBlock = ScreenBlocker.BuildScreenBlocker();

        animationObject = _animationObject;
        targetObject = _targetObject;

        animationObject.SetActive(true);
        // Sits 0.05 left of the target's local x.
        animationObject.transform.localPosition = new Vector3(targetObject.transform.localPosition.x - 0.05f, targetObject.transform.localPosition.y, targetObject.transform.localPosition.z);

		animation = animationObject.GetComponent<Animator>();

		// Held stopped until AnimationUpdate plays the state.
		animation.Stop();

		targetObject.SetActive(false);
		screenBlock.SetActive(false);

		// The blocker is pushed to z 50.
		screenBlock.gameObject.transform.position = new Vector3(screenBlock.gameObject.transform.position.x, screenBlock.gameObject.transform.position.y, 50f);
    }

    public void AnimationStart()
    {
        Minimap.MoveBalloon(targetObject.transform.localPosition.x, targetObject.transform.localPosition.y);
		StartCoroutine(AnimationUpdate());
    }

    private IEnumerator AnimationUpdate()
    {
        isAnim = true;

        screenBlock.SetActive(true);

        animationObject.SetActive(true);

        float time = 0f;

        CameraScroller<ViewGame>.ScrollTo(new Vector2(animationObject.transform.position.x, animationObject.transform.position.y));


        while (time < 0.5f)
        {
            time += Time.deltaTime;
            yield return null;
        }

		// Plays from normalized time 0 on layer 0.
		animation.Play("sharedStageUnlock", 0, 0f);
        
        // time is not reset, so this waits about 2.4 s more.
        while (time < 2.9f)
        {
            time += Time.deltaTime;
            yield return null;
        }

        targetObject.SetActive(true);

		animationObject.SetActive(false);

		screenBlock.SetActive(false);

        isAnim = false;
        yield return null;
    }

    public void CancelAnimation()
    {
        // Only acts during a running animation, so a call without one leaves the objects
        // untouched.
        if (!isAnim)
        {
            return;
        }

        StopAllCoroutines();

        targetObject.SetActive(true);
        animationObject.SetActive(false);
        screenBlock.SetActive(false);

        isAnim = false;
    }
}
}
