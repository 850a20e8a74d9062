/*
 * Sets up the orthographic, raycasting camera for the game view and defines the layer order used
 * inside it.
 */
using UnityEngine;
using System;
using BriteVel;
using Settings;

public class ViewGame : ViewGeneric<ViewGame>
{
    public enum Layers
    {
        ZERO = 0, // Be carefull with 0 layer ( it`s unusable in our system as base layer )

        SelectedIndicator,
        UnitRange,
        Foreground,
        BattleField, // undesignated layer #1
        Background,

        Last
    }

    public ViewGame()
    {
        // Ortho
        isOrtho = true;
        // 25.6 divided by the aspect ratio: at 1920x1080 this is 14.4, and OrthoSize times the
        // aspect stays 25.6 on every screen.
        OrthoSize = (25.6f / ((float)Screen.width / (float)Screen.height));

        // camera culling mask
        cullingMask = int.MaxValue;
        
        // The mask starts with bits 0 to 30 set, and each XOR toggles the bit for the UI or
        // HouseUI layer. Masking with 31 keeps the shift inside an int.
        cullingMask ^= (1 << (Layer.Index(Layer.Type.UI) & 31));
        cullingMask ^= (1 << (Layer.Index(Layer.Type.HouseUI) & 31));

        IsRaycaster = true;

        farClipPlane = 200.0f;

        // Counts every enum member, ZERO and Last included: 7.
        numOfLayers = System.Enum.GetValues(typeof(Layers)).Length;
    }

    public override Camera Build()
    {
        Camera camera = base.Build();

        camera.backgroundColor = Color.black;
        camera.clearFlags = CameraClearFlags.SolidColor;

        return camera;
    }
}

public class ViewportGame : Viewport<ViewGame>{}
public class ViewportUI : Viewport<ViewUI>{}
