/*
 * Scrolls a background layer in LateUpdate so that it moves slower than the camera. Each country's
 * 51.2-wide middle strip is matched with a 26.32-wide background strip. Awake reads the number of
 * countries once.
 */
using UnityEngine;
using BriteVel;

public class MinimapBackParallax : MonoCached
{
    private const float VIEW_SIZE               = 2560.0f;
    private const float VIEW_SIZE_WORLD         = 25.6f;
    private const float VIEW_SIZE_HALF_WORLD    = 12.8f;
    
    //中景の値
    private const float MIDDLE_TILE_WIDTH           = 3.2f;
    /// <summary>
    /// Middle-layer constants; of these, only MIDDLE_STAGE_WIDTH is read by LateUpdate below.
    /// </summary>
    private const int   MIDDLE_STAGE_NUM            = 14;
    private const int   MIDDLE_START_ADJUST_TILE_NUM = 2;           //スタート位置のタイルを調整する数
    private const float MIDDLE_STAGE_WIDTH          = 51.2f;        //1国分の全体

    //後景の値
    private const float BACKGROUND_WIDTH = 26.32f;

    private int countryNum;
    
    private void Awake()
    {
        base.Awake();

        int userDataCountry = 0;
        var allCountries = DataBase.World.GetAllCountries(userDataCountry);

        this.countryNum = allCountries.Length;
    }

    private void LateUpdate()
    {
        //真ん中の座標に設定
        float stage = Viewport<ViewGame>.CameraWorldPosition.x - VIEW_SIZE_HALF_WORLD;

        float adjust = 0;

        for (int i = 0; i < countryNum; i++)
        {
            // The first case covers a view fully inside country i; the second covers its last 25.6
            // units. For i = 0, stage 0 gives adjust 0, and stage 25.6 gives 25.6 − 0.72 = 24.88,
            // which is the value the second case keeps.
            if (i * MIDDLE_STAGE_WIDTH <= stage && stage < (i + 1) * MIDDLE_STAGE_WIDTH - VIEW_SIZE_WORLD)
            {
                //通常
                adjust = stage - i * BACKGROUND_WIDTH - (stage - i * MIDDLE_STAGE_WIDTH) / VIEW_SIZE_WORLD * (BACKGROUND_WIDTH - VIEW_SIZE_WORLD);
                break;
            }
            else if ((i + 1) * MIDDLE_STAGE_WIDTH - VIEW_SIZE_WORLD <= stage && stage < (i + 1) * MIDDLE_STAGE_WIDTH)
            {
                //国の最後
                adjust = (i + 1) * MIDDLE_STAGE_WIDTH - (i + 1) * BACKGROUND_WIDTH;
                break;
            }
        }

        // If the view is outside every country, adjust stays 0.
        this.PosXY = new Vector2(adjust, this.Position.y);
    }
}
