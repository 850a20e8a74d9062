/*
 * Shifts a foreground layer sideways each frame according to the camera's x position, which is
 * split into one 51.2-unit stretch per country. Awake reads the country count once. LateUpdate
 * then finds the country stretch that holds the view's left edge and writes the result to PosXY,
 * keeping the current y.
 */
using UnityEngine;
using BriteVel;

public class MinimapFrontParallax : MonoCached
{

    private const float VIEW_SIZE               = 2560.0f;
    private const float VIEW_SIZE_WORLD         = 25.6f;
    private const float VIEW_SIZE_HALF_WORLD    = 12.8f;

    //中景の値
    private const float MIDDLE_TILE_WIDTH = 3.2f;
    private const int   MIDDLE_STAGE_NUM  = 14;
    private const int   MIDDLE_START_ADJUST_TILE_NUM = 2;           //スタート位置のタイルを調整する数
    private const float MIDDLE_STAGE_WIDTH = 51.2f;        //1国分の全体

    //前景の値
    private const float FRONT_WIDTH = 76.8f;

    /// <summary>
    /// Upper bound of the country loop in LateUpdate; if it is zero, no branch runs and the layer
    /// stays at x = 0.
    /// </summary>
    private int countryNum;

    private void Awake()
    {
        base.Awake();

        int userDataCountry = 0;
        var allCountries = DataBase.World.GetAllCountries(userDataCountry);

        this.countryNum = allCountries.Length;

        Debug.Log("country num :" + this.countryNum);
    }

    private void LateUpdate()
    {
        //真ん中の座標に設定
        float stage = Viewport<ViewGame>.CameraWorldPosition.x - VIEW_SIZE_HALF_WORLD;

        float adjust = 0;

        for (int i = 0; i < countryNum; i++)
        {
            // Example for country 0: at stage 0, adjust is 0. As stage nears 25.6, adjust is 25.6
            // - 25.6/25.6 * 51.2 = -25.6, which is the same value the end-of-country branch gives.
            // Since (76.8 - 25.6)/25.6 = 2, adjust falls by one unit for each unit stage rises.
            if (i * MIDDLE_STAGE_WIDTH <= stage && stage < (i + 1) * MIDDLE_STAGE_WIDTH - VIEW_SIZE_WORLD)
            {
                //通常
                adjust = stage - i * FRONT_WIDTH - (stage - i * MIDDLE_STAGE_WIDTH) / VIEW_SIZE_WORLD * (FRONT_WIDTH - VIEW_SIZE_WORLD);
                break;
            }
            else if ((i + 1) * MIDDLE_STAGE_WIDTH - VIEW_SIZE_WORLD <= stage && stage < (i + 1) * MIDDLE_STAGE_WIDTH)
            {
                //国の最後
                adjust = (i + 1) * MIDDLE_STAGE_WIDTH - (i + 1) * FRONT_WIDTH;
                break;
            }
        }

        // A stage below zero or past the last country matches no branch, so adjust stays 0.
        this.PosXY = new Vector2(adjust, this.Position.y);
    }
}
