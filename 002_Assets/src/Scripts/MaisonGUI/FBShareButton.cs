/*
 * Forwards the attached Button's clicks to a single callback set by Subscribe. A later Subscribe
 * replaces the earlier callback, and with none set, clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Button))]
public class FBShareButton : BriteVel.MonoCached
{
    private Action callback;
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        GetComponent<Button>().onClick.AddListener(ButtonCallback);
    }

    private void ButtonCallback()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void Subscribe(Action callback)
    {
        this.callback = callback;
    }
}
