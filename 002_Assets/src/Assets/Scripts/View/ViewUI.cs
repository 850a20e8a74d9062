using UnityEngine;
using System;
using BriteVel;
using Settings;

public class ViewUI : ViewGeneric<ViewUI>
{
    public enum Layers
    {
        ZERO = 0, // Be carefull with 0 layer ( it`s unusable in our system as base layer )

        CameraScroll,

        Last
    }

    public ViewUI()
    {
        // Ortho
        isOrtho = true;
        // The float cast avoids integer division. Example: at 1920x1080 the aspect is 1.778,
        // giving 14.4.
        OrthoSize = (25.6f / ((float)Screen.width / Screen.height));

        // camera culling mask: the UI layer only, drawn over the game view; the objects of this view are on that layer
        cullingMask = 1 << (Layer.Index(Layer.Type.UI) & 31);
        viewLayer = Layer.Index(Layer.Type.UI) & 31;

        depth = 1;

        IsRaycaster = true;

        farClipPlane = 200.0f;

        // Counts every Layers value, ZERO and Last included, giving 3.
        numOfLayers = System.Enum.GetValues(typeof(Layers)).Length;
    }
}
