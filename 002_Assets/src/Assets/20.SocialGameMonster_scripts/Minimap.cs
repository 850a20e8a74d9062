/*
 * Builds the scrollable stage-select map and keeps it in static state, so that static calls can
 * show it, hide it and move its balloon. Awake copies the serialized references into statics and
 * reads the last open quest saved in PlayerPrefs. It then calls LoadScene, which starts one
 * shared-object loader with ID 0 and one loader per country with ID i + 1, and passes all of them
 * the same ObjectInitialize subscriber. When the shared objects arrive, ObjectInitialize parents
 * them and calls SetCommonObject. SetCommonObject creates a button for each quest, measures
 * scrollMax, places the balloon, arms the unlock animation when needed and hides the map. ShowUp,
 * Hide and MoveBalloon read those statics, so they need SetCommonObject to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriteVel;
using UnityEngine.UI;

namespace MaisonGUI
{

/// <summary>
/// ミニマップ
/// </summary>
public class Minimap : SceneSingelton<Minimap>
{
    /// <summary>プレファレンスに出すキー</summary>
    private const string PREF_KEY = "prevLastOpenQuest";

	/// <summary>
	/// A quest with this ID gets a button only during the first tutorial; it then forces the unlock
	/// animation to start from START_STAGE_ID.
	/// </summary>
	private const string TUTORIAL_QUEST_ID = "0001";
	/// <summary>
	/// A quest with this ID is always skipped and does not advance the stage counter.
	/// </summary>
	private const string NO_USE_QUEST_ID = "0002";
	private const string START_STAGE_ID = "0101";

    /// <summary>
    /// Parent layers for the loaded objects; ObjectInitialize attaches back, middle and front
    /// pieces to these.
    /// </summary>
    [SerializeField] private Transform BackTransform;
	[SerializeField] private Transform MiddleTransform;
	[SerializeField] private Transform FrontTransform;
    [SerializeField] private Button SpecialButton;
    [SerializeField] private MinimapNewStaging minimapNewStaging;

	/// <summary>
	/// Templates and markers handed over by SetCommonObject; the static methods use them after
	/// loading.
	/// </summary>
	private static GameObject BalloonObject = null;
	private static GameObject ButtonObject = null;
	private static GameObject EffectObject = null;
	private static GameObject BlockObject = null;
    private static GameObject Star40Object = null;
    private static GameObject Star80Object = null;
    private static GameObject Star120Object = null;

    /// <summary>
    /// Last unlocked button in iteration order, used as the target of the unlock animation.
    /// </summary>
    private static MinimapStageButton lastOpenQuestButton;

    /// <summary>マップをスクロールできる最大値</summary>
    private static float scrollMax;

    /// <summary>最後に見ていたスクロール部分</summary>
    private static float lastScroll;

    /// <summary>解放演出を開始する前を記憶しておく変数</summary>
    private string prevLastOpenQuest;

    /// <summary>プレファレンスに保存するための変数</summary>
    private static string lastOpenQuestID;

    /// <summary>解放演出を行うためのフラグ</summary>
    private static bool questOpenAnimFlag;

    /// <summary>冒険演出フラグ</summary>
    private static bool isMove;

    /// <summary>移動ポジション</summary>
    private static Vector2 movePos;

    /// <summary>
    /// Static copy so that the static ShowUp and Hide can reach the instance's staging component.
    /// </summary>
    private static MinimapNewStaging NewStaging;

    private static Button _SpecialButton = null;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //解放演出クラスをセットする
        NewStaging = minimapNewStaging;
        //プレファレンスのリセット
        lastOpenQuestID = string.Empty;
        // Read before SetCommonObject runs, then compared there with the newest unlocked quest to
        // decide whether the unlock animation plays.
        prevLastOpenQuest = PlayerPrefs.GetString(PREF_KEY, string.Empty);

        _SpecialButton = SpecialButton;
        // Only starts the loads; the buttons exist once the shared loader publishes to
        // ObjectInitialize.
        LoadScene();
    }

    /// <summary>
    /// ミニマップ表示
    /// </summary>
    public static void ShowUp()
    {
        _SpecialButton.gameObject.SetActive(true);
        SceneSingelton<Minimap>.instance.gameObject.SetActive(true);
        // Camera may scroll from x 0 to scrollMax with y fixed at 0, starting at the remembered
        // lastScroll.
        CameraScroller<ViewGame>.Activate(new Vector2(lastScroll, 0), new Vector2(0, 0), new Vector2(scrollMax, 0));

        //解放演出をスタートさせる
        if (questOpenAnimFlag)
        {
			// The flag is cleared before starting, so the animation plays once per detected
			// unlock; saving lastOpenQuestID makes the next comparison start from the quest now
			// shown.
			questOpenAnimFlag = false;
			PlayerPrefs.SetString(PREF_KEY, lastOpenQuestID);
			NewStaging.AnimationStart();
        }
    }


    /// <summary>
    /// Hides the map, records where the camera was and locks camera scrolling.
    /// </summary>
    public static void Hide()
    {
		//影が残ってしまったりするのでキャンセルする
		NewStaging.CancelAnimation();

		//移動中だったら値をセット
		if (isMove)
		{
			// A balloon move still in progress is finished instantly by snapping it to its
			// destination.
			BalloonObject.transform.position = new Vector3(movePos.x, movePos.y, BalloonObject.transform.position.z);
		}

        // The special button is hidden here, and again through SpecialResource.Hide().
        _SpecialButton.gameObject.SetActive(false);
        SpecialResource.Hide();

        // lastScroll is only taken while the map is visible, so a repeated Hide keeps the map's
        // last scroll position.
        if (SceneSingelton<Minimap>.instance.gameObject.activeSelf)
        {
            SceneSingelton<Minimap>.instance.gameObject.SetActive(false);
            lastScroll = Viewport<ViewGame>.CameraWorldPosition.x;
        }

        // All-zero bounds pin the camera while the map is hidden.
        CameraScroller<ViewGame>.Activate(new Vector2(0, 0), new Vector2(0, 0), new Vector2(0, 0));
    }

    /// <summary>
    /// シーン読み込み
    /// </summary>
    public void LoadScene()
    {
		// Country index 0 is passed to fetch the country list; SetCommonObject and
		// MinimapBackParallax make the same call.
		int userDataCountry = 0;
		var allCountries = DataBase.World.GetAllCountries(userDataCountry);

		//引数で使う
		var par_ObjectInitialize = new ObjectInitialize(BackTransform, MiddleTransform, FrontTransform, this);

		//共通で使うオブジェクト群 index0 = balloon, 1 = buttonPrefab, 2 = stagePointEffect, 3 = block
		new MinimapShareObjectLoader("shared", new string[]{"balloon.prefab", "stage000.prefab", "stagepointeffect.prefab", "stageblock.prefab", "neededStar40", "neededStar80", "neededStar120"}, "shareduv.tif", par_ObjectInitialize, 0);

		//国で使うオブジェクト群
		for (int i = 0; i < allCountries.Length; i++)
		{
			// For a bundle named "a", the names become "aback", "amiddle", "afront",
			// "minimapauvsmall" and "abackground".
			string bundle = allCountries[i].bundleName;
			string backName = bundle + "back";
			string middleName = bundle + "middle";
			string frontName = bundle + "front";
			string textureName = "minimap" + bundle + "uvsmall";
			string backtextureName = bundle + "background";

			// IDs start at 1 because ID 0 marks the shared objects; ObjectInitialize uses ID - 1
			// as the country's position index.
			new MinimapObjectLoader(bundle, new string[]{backName, middleName, frontName}, new string[]{textureName, backtextureName}, par_ObjectInitialize, i + 1);
		}
	}


	/// <summary>
	/// ロード完了時の位置をどうするか	
	/// </summary>
	/// <param name="balloon">Balloon.</param>
	/// <param name="button">Button.</param>
	public void SetCommonObject(GameObject balloon, GameObject button, GameObject effect, GameObject block, GameObject star40, GameObject star80, GameObject star120)
    {
		// Stored statically for Hide, MoveBalloonUpdate and the button instantiation below.
		BalloonObject = balloon;
		ButtonObject = button;
		EffectObject = effect;
		BlockObject = block;
        Star40Object = star40;
        Star80Object = star80;
        Star120Object = star120;

		// A null result means no quest has been played; the condition at 226 then picks the first
		// quest of the first country.
		string lastPlayedQuest = House.UserDataQuestProgress.GetLastPlayedQuest();

		int userDataCountry = 0;
		var allCountries = DataBase.World.GetAllCountries(userDataCountry);


		//初期位置にバルーンをセットしておく。
		balloon.transform.localPosition = new Vector3(1.85f, 8f, -6.5f);

		// Walks the quests country by country in array order; later quests overwrite the last-open
		// fields.
		for (int countryCnt = 0; countryCnt < allCountries.Length; countryCnt++)
		{
			var country = allCountries[countryCnt];
			var quests = country.quests;
			// stageCount numbers the buttons within a country from 1, and startCount shifts the
			// save number. After the tutorial sets startCount to -1, the tutorial gets save number
			// 0 and the next quest gets 1.
			int stageCount = 1;
            int startCount = 0;

			for (int questCount = 0; questCount < quests.Length; questCount++)
			{
				var quest = quests[questCount];

				if (quest.id == TUTORIAL_QUEST_ID)
				{
					// Skipped quests bypass the stageCount increment at the bottom of the loop.
					if (!House.UserDataTutorial.IsFirstTutorial) continue;

					/// チュートリアル用の演出を用意する
					PlayerPrefs.SetString(PREF_KEY, START_STAGE_ID);

					// Forcing the previous value to START_STAGE_ID makes the check at 248 fire
					// whenever the newest unlocked quest differs from it.
					prevLastOpenQuest = START_STAGE_ID;
					startCount = -1;
				}
				else if (quest.id == NO_USE_QUEST_ID)
				{
					continue;
				}

				// Each stage button is a copy of the shared button template; the template itself
				// is hidden at 257.
				var buttonGameObject = Instantiate(ButtonObject, Vector2.zero, Quaternion.identity) as GameObject;

				var minimapStageButton = buttonGameObject.AddComponent<MinimapStageButton>();
				minimapStageButton.Init();

				//引数に GameObject　国のゲームオブジェクトの番号　クエストのデータ　国のデータ　ステージの番号(セーブデータ用)
				minimapStageButton.SetData(
					MiddleTransform,
					country,
					quest,
					countryCnt + 1,
					stageCount,
					stageCount + startCount
					);

                // Keeps the largest right edge (button x + 1.6) seen so far; the value is static
                // and only ever grows.
                scrollMax = Mathf.Max(scrollMax, buttonGameObject.transform.position.x + 1.6f);

				//最後に行ったID
				if (!minimapStageButton.GetLock())
                {
                    // An unlocked quest found later overwrites an earlier one, so the last
                    // unlocked quest in iteration order wins.
                    lastOpenQuestID = quest.id;
					lastOpenQuestButton = minimapStageButton;
                }


				// Matches the last played quest or, when there is none, the first quest of the
				// first country.
				if( (lastPlayedQuest == null && countryCnt == 0 && questCount == 0) || lastPlayedQuest == quest.id)
				{
					//一個前のポジションにもっていく
					balloon.transform.localPosition = new Vector3(minimapStageButton.transform.localPosition.x,minimapStageButton.transform.localPosition.y,minimapStageButton.transform.localPosition.z - 0.5f);
					//エフェクトポジション
					effect.transform.localPosition = new Vector3(minimapStageButton.transform.localPosition.x,minimapStageButton.transform.localPosition.y,minimapStageButton.transform.localPosition.z);

                    // If that stage is locked, the balloon goes back to its starting spot and the
                    // stage effect is hidden.
                    if (minimapStageButton.GetLock())
                    {
                        balloon.transform.localPosition = new Vector3(1.85f, 8f, -6.5f);
                        effect.SetActive(false);
                    }

                    // ShowUp opens the camera at the balloon, and the block object starts on it
                    // too.
                    lastScroll = balloon.transform.position.x;
                    BlockObject.transform.position = balloon.transform.position;
				}

				stageCount++;
			}
		}

		//既存のクエストオープン日時が違っていたら演出フラグを立てる
		if (prevLastOpenQuest != string.Empty && prevLastOpenQuest != lastOpenQuestID)
		{
			questOpenAnimFlag = true;
			// The block object is animated over the newest unlocked button.
			NewStaging.Init(block, lastOpenQuestButton.gameObject);
		}

		// The template and the map are hidden only after all buttons have been cloned from the
		// template.
		BlockObject.SetActive(false);

		//イニシャライザーが入ってGameObject化してからなので
		ButtonObject.SetActive(false);
		_SpecialButton.gameObject.SetActive(false);
        SceneSingelton<Minimap>.instance.gameObject.SetActive(false);

		// Reports to House.InitHouse that the minimap flag is done.
		House.InitHouse.RegisterFlag(House.InitHouse.IniFlags.Minimap);
	}

    /// <summary>
    /// 冒険演出 位置移動
    /// </summary>
    /// <param name="posX"></param>
    /// <param name="posY"></param>
    public static void MoveBalloon(float posX, float posY)
    {
        // Stopping every coroutine on the instance lets only the newest balloon move run.
        Minimap.instance.StopAllCoroutines();
        Minimap.instance.StartCoroutine(MoveBalloonUpdate(posX, posY));
    }

    private static IEnumerator MoveBalloonUpdate(float posX, float posY)
    {
        isMove = true;
        movePos = new Vector2(posX, posY);

        float startPosX = BalloonObject.transform.position.x;
        float startPosY = BalloonObject.transform.position.y;

        // Duration is distance / 3, so the speed is 3 units per second; a 6-unit move takes 2
        // seconds, and a zero distance skips the loop straight to the snap.
        float endTime = Vector2.Distance(new Vector2(posX, posY), new Vector2(startPosX, startPosY));
        endTime /= 3.0f;

        // The stage effect jumps straight to the destination while the balloon travels.
        EffectObject.transform.position = new Vector3(posX, posY, EffectObject.transform.position.z);

        float time = 0f;

        while (time < endTime)
        {
            time += Time.deltaTime;
            // The factor cos(π·(endTime − time)/(2·endTime)) rises from 0 to 1, easing out.
            // Halfway through it is cos(π/4) ≈ 0.71.
            float x = startPosX + (posX - startPosX) * Mathf.Cos(Mathf.PI * ((endTime - time) / (endTime * 2f)));
            float y =  startPosY + (posY - startPosY) * Mathf.Cos(Mathf.PI * ((endTime - time) / (endTime * 2f)));
            BalloonObject.transform.position = new Vector3(x, y, BalloonObject.transform.position.z);

            yield return null;
        }


        //時間が終了したら直置き
        BalloonObject.transform.position = new Vector3(posX, posY, BalloonObject.transform.position.z);
        // Cleared only after the final snap; Hide checks this flag to finish an interrupted move.
        isMove = false;

        yield return null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the static button reference when this singleton is destroyed.
        _SpecialButton = null;
    }

    //=============================================================================================
    // クラス
    //=============================================================================================
    /// <summary>
	/// データのロードが終わったらセットするクラス
	/// </summary>
    private class ObjectInitialize : ISubscriber<GameObject[], int>
    {
        /// <summary>
        /// Layer parents and the map owner, captured once and shared by every loader callback.
        /// </summary>
        private Transform BackTransform;
        private Transform MiddleTransform;
        private Transform FrontTransform;
        private Minimap minimap;

        public ObjectInitialize(Transform _BackTransform, Transform _MiddleTransform, Transform _FrontTransform, Minimap _minimap)
        {
            BackTransform = _BackTransform;
            MiddleTransform = _MiddleTransform;
            FrontTransform = _FrontTransform;
            minimap = _minimap;
        }

		// オブジェクト情報が更新されたときに呼び出される
		void ISubscriber<GameObject[], int>.Event(GameObject[] gameObjects, int ID)
		{
			//通常の共通オブジェクトはこっち
			if (ID == 0)
			{
				//balloon
				gameObjects[0].transform.parent = MiddleTransform;
				//buttonPrefab
				gameObjects[1].transform.parent = MiddleTransform;
				//stagePointEffect
				gameObjects[2].transform.parent = MiddleTransform;
				//stageBlock
				gameObjects[3].transform.parent = MiddleTransform;
                //stateStar40
                gameObjects[4].transform.parent = MiddleTransform;
                //stateStar80
                gameObjects[5].transform.parent = MiddleTransform;
                //stateStar120
                gameObjects[6].transform.parent = MiddleTransform;

                // The three star markers are placed at fixed world x positions 53.2, 105.0 and
                // 155.3, all at the same height and depth.
                float setYPos = 11.2f;
                float setZPos = 1f;

                gameObjects[4].transform.position = new Vector3(53.2f, setYPos, setZPos);
                gameObjects[5].transform.position = new Vector3(105.0f, setYPos, setZPos);
                gameObjects[6].transform.position = new Vector3(155.3f, setYPos, setZPos);

				// The array order follows the name list given to the shared loader in LoadScene.
				minimap.SetCommonObject(gameObjects[0], gameObjects[1], gameObjects[2], gameObjects[3], gameObjects[4], gameObjects[5], gameObjects[6]);
			}
			else
			{
				//後景 ポジションは国の数で均等に配置 国の数だけ空間を作って中間に配置
				gameObjects[0].transform.parent = BackTransform;
                // Backgrounds are spaced 26.32 apart and centred in their slot: ID 1 goes to x
                // 13.16, ID 2 to 39.48.
                gameObjects[0].transform.localPosition = new Vector3(13.16f + (ID - 1) * 26.32f, 14.0f, 10.0f);
				//中景
				gameObjects[1].transform.parent = MiddleTransform;
				//前景
				gameObjects[2].transform.parent = FrontTransform;
				// Foregrounds are spaced 76.8 apart, with ID 1 at x 0 and ID 2 at 76.8.
				gameObjects[2].transform.localPosition = new Vector3(((ID - 1) * 76.8f), 0.0f, -5f);
			}
		}
	}

}
}
