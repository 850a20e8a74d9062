/*
 * Represents one stage button on the minimap. Init caches the child objects and must run before
 * SetData, SetStageNo, SetBG or SetStar. SetData places the button by country and stage index and
 * chooses its background, digits, stars and lock state from quest progress, the country's star
 * requirement and the parent quest. A click on a locked button shows the reason in a popup;
 * otherwise it chains stage confirmation, friend selection and battle start. A touch plays a short
 * press-scale animation.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using System.Collections;

	public class MinimapStageButton//ステージボタンの動作を規定しています
		: BriteVel.MonoCached
	{
		#region createboard

		private const float TILE_WIDTH = 3.2f;//タイル一つ分の横幅
		private const float STAGE_BUTTON_ADJUST = 1.6f;//ステージボタンがタイルにぴったりはまるための微調整用定数
		private const int COUNTRY_START_TILE = 1;//図鑑国一個にものせるタイルの数
		private const int COUNTRY_STAGE_MAX = 15;//図鑑国一個にのせるステージの数
		/// <summary>
		/// Worked value: 3.2 * (1 + 15) = 51.2 world units per country.
		/// </summary>
		private const float COUNTRY_WIDTH = TILE_WIDTH * ( COUNTRY_START_TILE + COUNTRY_STAGE_MAX );//図鑑国一個の横幅

		#endregion

		private int necessaryStar;//前提クエストクリアに必要な星の個数
		/// <summary>
		/// Set only in SetData and read by GetLock and the click handler.
		/// </summary>
		private bool lockFlag;

		/// <summary>
		/// Both flags start true and are only ever set to false, inside SetData's unfinished-quest
		/// branch.
		/// </summary>
		private bool isEnoughStar = true;
		private bool isClearParent = true;

		public enum BUTTON_BG
		{
			BLOCK,
			NOT_CLEAR,
			CLEAR,
			BOSS
		}

		private EldeVio.House.Quest quest;
		/// <summary>
		/// Static, so it is shared by every stage button: the friend-selection callback sends
		/// whichever quest was clicked last into battle.
		/// </summary>
		private static EldeVio.House.Quest globalQuest;
		private static EldeVio.House.Item[] globalItems;

		private ScreenButton screenButton;

        private GameObject BG_NotClear;
        private GameObject BG_Clear;
        private GameObject BG_Boss;
        private GameObject BG_Block;
        private GameObject StarParent;
        private GameObject Star1;
        private GameObject Star2;
        private GameObject Star3;
        private GameObject NumberA;
        private GameObject NumberB;
        private GameObject Number0;
        private GameObject Number1;
        private GameObject Number2;
        private GameObject Number3;
        private GameObject Number4;
        private GameObject Number5;
        private GameObject Number6;
        private GameObject Number7;
        private GameObject Number8;
        private GameObject Number9;
        private GameObject Number10;
        private GameObject Number11;
        private GameObject Number12;
        private GameObject Number13;
        private GameObject Number14;
        private GameObject Number15;
        private GameObject Number16;
        private GameObject Number17;
        private GameObject Number18;
        private GameObject Number19;

        #region Method

		/// <summary>
		/// Every lookup below dereferences its FindChild result, so a missing child makes Init
		/// throw.
		/// </summary>
		public void Init()
		{
            BG_NotClear = transform.FindChild("bg").gameObject;
            BG_Clear = transform.FindChild("bgClear").gameObject;
            BG_Boss = transform.FindChild("bgBoss").gameObject;
            BG_Block = transform.FindChild("bgBlock").gameObject;
            StarParent = transform.FindChild("treeStars").gameObject;
            Star1 = StarParent.transform.FindChild("star1").gameObject;
            Star2 = StarParent.transform.FindChild("star2").gameObject;
            Star3 = StarParent.transform.FindChild("star3").gameObject;
            NumberA = transform.FindChild("number").FindChild("numberA").gameObject;
            NumberB = transform.FindChild("number").FindChild("numberB").gameObject;
            // NumberB's children (Number0 to Number9) are the ones digit, and NumberA's children
            // (Number10 to Number19) are the tens digit, where NumberN shows digit N minus 10.
            Number0 = NumberB.transform.FindChild("number0").gameObject;
            Number1 = NumberB.transform.FindChild("number1").gameObject;
            Number2 = NumberB.transform.FindChild("number2").gameObject;
            Number3 = NumberB.transform.FindChild("number3").gameObject;
            Number4 = NumberB.transform.FindChild("number4").gameObject;
            Number5 = NumberB.transform.FindChild("number5").gameObject;
            Number6 = NumberB.transform.FindChild("number6").gameObject;
            Number7 = NumberB.transform.FindChild("number7").gameObject;
            Number8 = NumberB.transform.FindChild("number8").gameObject;
            Number9 = NumberB.transform.FindChild("number9").gameObject;
            Number10 = NumberA.transform.FindChild("number0").gameObject;
            Number11 = NumberA.transform.FindChild("number1").gameObject;
            Number12 = NumberA.transform.FindChild("number2").gameObject;
            Number13 = NumberA.transform.FindChild("number3").gameObject;
            Number14 = NumberA.transform.FindChild("number4").gameObject;
            Number15 = NumberA.transform.FindChild("number5").gameObject;
            Number16 = NumberA.transform.FindChild("number6").gameObject;
            Number17 = NumberA.transform.FindChild("number7").gameObject;
            Number18 = NumberA.transform.FindChild("number8").gameObject;
            Number19 = NumberA.transform.FindChild("number9").gameObject;

            // Renderers are switched on once here; from then on, visibility is controlled only
            // through SetActive in SetStageNo.
            Number0.GetComponent<MeshRenderer>().enabled = true;
            Number1.GetComponent<MeshRenderer>().enabled = true;
            Number2.GetComponent<MeshRenderer>().enabled = true;
            Number3.GetComponent<MeshRenderer>().enabled = true;
            Number4.GetComponent<MeshRenderer>().enabled = true;
            Number5.GetComponent<MeshRenderer>().enabled = true;
            Number6.GetComponent<MeshRenderer>().enabled = true;
            Number7.GetComponent<MeshRenderer>().enabled = true;
            Number8.GetComponent<MeshRenderer>().enabled = true;
            Number9.GetComponent<MeshRenderer>().enabled = true;
            Number10.GetComponent<MeshRenderer>().enabled = true;
            Number11.GetComponent<MeshRenderer>().enabled = true;
            Number12.GetComponent<MeshRenderer>().enabled = true;
            Number13.GetComponent<MeshRenderer>().enabled = true;
            Number14.GetComponent<MeshRenderer>().enabled = true;
            Number15.GetComponent<MeshRenderer>().enabled = true;
            Number16.GetComponent<MeshRenderer>().enabled = true;
            Number17.GetComponent<MeshRenderer>().enabled = true;
            Number18.GetComponent<MeshRenderer>().enabled = true;
            Number19.GetComponent<MeshRenderer>().enabled = true;
		}

		public void SetData( Transform parentTransform , EldeVio.House.Country _country , EldeVio.House.Quest _quest , int countryNo , int stageNo , int stageDisplayNo )
		{
			quest = _quest;

			//Parent
			transform.parent = parentTransform;

			//タッチの検知
			screenButton = gameObject.AddComponent<ScreenButton>();
			screenButton.SubscribeAdd( TouchEvent );
			screenButton.SetBound ( new Vector2 ( 1.5f , 1.5f ) , new Vector2 ( 0.1f , 0.0f ) );

			// For example, a quest id "101" gives the object name "stage101".
			name = "stage" + quest.id;

			//座標
			gameObject.transform.position = new Vector3 ( COUNTRY_WIDTH * ( countryNo - 1 ) + TILE_WIDTH + TILE_WIDTH * ( stageNo - 1 ) + STAGE_BUTTON_ADJUST , stageNo % 2 == 0 ? 8.6f : 8.4f , -5.0f );

			// The country's star count is compared with the player's overall stars to decide
			// whether the country is open.
			necessaryStar = _country.stars;

			// Finished quests skip every lock check, so lockFlag stays false and the grade is
			// shown as stars.
			if(House.UserDataQuestProgress.IsQuestFinished( quest.id ))
			{
				EldeVio.House.QuestProgress questProgress = House.UserDataQuestProgress.GetQuestProgress (quest.id);
                SetBG(BUTTON_BG.CLEAR);
				SetStar (questProgress.grade);
                SetStageNo (stageDisplayNo);
			}
			else
			{
				string parentQuestId = quest.parentQuestId;
				if ( necessaryStar > House.UserDataQuestProgress.overAllStars ) { isEnoughStar = false; }
				// A null parentQuestId means there is no prerequisite quest.
				if ( parentQuestId != null && ! House.UserDataQuestProgress.IsQuestFinished( parentQuestId ) ) { isClearParent = false; }

				// A star shortage decides the lock first, so the parent check only matters once
				// enough stars are held; both locked cases hide the number.
				if(! isEnoughStar)
				{
					lockFlag = true;
					SetBG(BUTTON_BG.BLOCK);
					SetStageNo(-1);
				}
				else
				{
					if( isClearParent )
					{
						lockFlag = false;
						SetBG(BUTTON_BG.NOT_CLEAR);
						SetStageNo(stageDisplayNo);
					}
					else
					{
						lockFlag = true;
						SetBG(BUTTON_BG.BLOCK);
						SetStageNo(-1);
					}
				}
				// Unfinished quests always get 0 stars, which hides the whole star group.
				SetStar(0);
			}
		}

		public void SetStageNo(int stageNo)
		{
            // -1 is the signal used by SetData for locked stages and hides both digits.
            if (stageNo == -1)
            {
                NumberA.SetActive(false);
                NumberB.SetActive(false);
                return;
            }

            NumberA.SetActive(true);
            NumberB.SetActive(true);
            Number0.SetActive(false);
            Number1.SetActive(false);
            Number2.SetActive(false);
            Number3.SetActive(false);
            Number4.SetActive(false);
            Number5.SetActive(false);
            Number6.SetActive(false);
            Number7.SetActive(false);
            Number8.SetActive(false);
            Number9.SetActive(false);
            Number10.SetActive(false);
            Number11.SetActive(false);
            Number12.SetActive(false);
            Number13.SetActive(false);
            Number14.SetActive(false);
            Number15.SetActive(false);
            Number16.SetActive(false);
            Number17.SetActive(false);
            Number18.SetActive(false);
            Number19.SetActive(false);

            // This is the default two-digit layout, with the digits offset 0.3 to either side of
            // the centre.
            NumberA.transform.localPosition = new Vector3(-0.3f, 0.0f, 0.0f);
            NumberB.transform.localPosition = new Vector3(0.3f, 0.0f, 0.0f);

            // Worked example: 12 shows Number11 (tens 1) and Number2 (ones 2). 7 takes case 0,
            // which hides the tens slot and centres the ones digit. At 100 or more, the tens case
            // matches nothing, so the tens slot stays active with no digit shown.
            switch (stageNo/10)
            {
                case 0:
                    NumberA.SetActive(false);
                    NumberB.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    break;
                case 1:
                    Number11.SetActive(true);
                    break;
                case 2:
                    Number12.SetActive(true);
                    break;
                case 3:
                    Number13.SetActive(true);
                    break;
                case 4:
                    Number14.SetActive(true);
                    break;
                case 5:
                    Number15.SetActive(true);
                    break;
                case 6:
                    Number16.SetActive(true);
                    break;
                case 7:
                    Number17.SetActive(true);
                    break;
                case 8:
                    Number18.SetActive(true);
                    break;
                case 9:
                    Number19.SetActive(true);
                    break;
                default:
                    break;
            }
            switch (stageNo % 10)
            {
                case 0:
                    Number0.SetActive(true);
                    break;
                case 1:
                    Number1.SetActive(true);
                    break;
                case 2:
                    Number2.SetActive(true);
                    break;
                case 3:
                    Number3.SetActive(true);
                    break;
                case 4:
                    Number4.SetActive(true);
                    break;
                case 5:
                    Number5.SetActive(true);
                    break;
                case 6:
                    Number6.SetActive(true);
                    break;
                case 7:
                    Number7.SetActive(true);
                    break;
                case 8:
                    Number8.SetActive(true);
                    break;
                case 9:
                    Number9.SetActive(true);
                    break;
                default:
                    break;
            }
		}

		public void SetBG(BUTTON_BG buttonBg)
		{
            // All backgrounds are turned off first, so exactly one is left visible. SetData never
            // chooses BOSS.
            BG_Block.SetActive(false);
            BG_NotClear.SetActive(false);
            BG_Clear.SetActive(false);
            BG_Boss.SetActive(false);

			switch( buttonBg )
			{
			case BUTTON_BG.BLOCK:
                BG_Block.SetActive(true);
				break;
			case BUTTON_BG.NOT_CLEAR:
                BG_NotClear.SetActive(true);
				break;
			case BUTTON_BG.CLEAR:
                BG_Clear.SetActive(true);
				break;
			case BUTTON_BG.BOSS:
                BG_Boss.SetActive(true);
				break;
			}
		}

		public void SetStar( int starNum )
		{
			// Any count outside 1 to 3, including 0, hides the whole star group.
			switch( starNum )
			{
				case 1:
				StarParent.SetActive(true);
                Star1.SetActive(true);
                Star2.SetActive(false);
                Star3.SetActive(false);
				break;
				case 2:
				StarParent.SetActive(true);
                Star1.SetActive(true);
                Star2.SetActive(true);
                Star3.SetActive(false);
				break;
				case 3:
				StarParent.SetActive(true);
                Star1.SetActive(true);
                Star2.SetActive(true);
                Star3.SetActive(true);
				break;
				default:
				StarParent.SetActive(false);
				break;
			}
		}

		public bool GetLock(){
			return lockFlag;
		}

		#endregion

		#region Touch Event

		void TouchEvent( ScreenButton.ButtonEvent eventData ) {
			switch( eventData ) {
				case ScreenButton.ButtonEvent.Click:

				// The click sound plays before the lock check, so locked buttons also make the
				// sound.
				BriteVel.SoundPlayer.Play(Common.Sound.GetSound(Common.Sound.File.cButton));

					if( lockFlag )//クエストが選択できなかったら。
					{
					// The parent quest check comes before the star check here, so when both fail
					// the stage-locked message is shown, even though SetData decided the lock from
					// stars first.
					if( !isClearParent )
						PopupOK.Show(string.Empty, BriteVel.LocalManager.GetText ( "code.MinimapPopup.StageLocked" ),()=>{ }
						);
							else if( !isEnoughStar )
							{
							var txtCountryLocked = BriteVel.LocalManager.GetText ( "code.MinimapPopup.CountryLocked" );
							// The localized text's SeparatorDigit character is replaced by the
							// required star count.
							PopupOK.Show(string.Empty, txtCountryLocked.Replace ( BriteVel.LocalManager.SeparatorDigit.ToString() , necessaryStar.ToString () ),()=>{ }
							);
						}
						// Locked buttons stop here, so the balloon never moves and no confirmation
						// opens.
						return;
					}

					Minimap.MoveBalloon( transform.position.x , transform.position.y );

					// Stored before StageConfirm opens, because the nested callback reads the
					// static rather than this button's field.
					globalQuest = quest;
					StageConfirm.Show( StageConfirm.Type.Quest, quest.title, quest.id, null,
						( items ) =>
							{
								// Items chosen in StageConfirm are captured and handed to
								// GoToBattle together with the friend id from the selection
								// window.
								FriendSelectionWindow.Show((friendId)=>{
									House.InitHouse.GoToBattle( globalQuest, friendId, items, false );
								});
							}
						);

					break;

				case ScreenButton.ButtonEvent.Touch:
					// Stopping first means a repeated touch restarts the animation instead of
					// running two coroutines that both set the scale.
					StopAllCoroutines();
					StartCoroutine( PushAnim() );
					break;

				case ScreenButton.ButtonEvent.Out:
				case ScreenButton.ButtonEvent.FocusOut:
					// Out and FocusOut do nothing, so a running press animation is not cancelled.
					break;

			}
		}

		/// <summary>
		/// Shrinks the scale linearly from 1.0 to 0.9 over 0.08 s and grows it back over the next
		/// 0.08 s. Worked example: time 0.04 gives 1 - 0.1*0.5 = 0.95, and time 0.12 gives 0.9 +
		/// 0.1*0.04/0.08 = 0.95.
		/// </summary>
		IEnumerator PushAnim() {
			
			const float TOTAL_TIME = 0.16f;
			const float ANIM_TIME1 = 0.08f;
			const float ANIM_TIME2 = TOTAL_TIME - ANIM_TIME1;

			float time = 0.0f;
			while (time < TOTAL_TIME ) {
				time += Time.deltaTime;

				float scale;
				if( time < ANIM_TIME1 ) {
					scale = 1.0f - 0.1f * time / ANIM_TIME1;
					transform.localScale = new Vector3 ( scale , scale , 1.0f );
				} else {
					scale = 0.9f + 0.1f * ( time - ANIM_TIME1 ) / ANIM_TIME2;
					transform.localScale = new Vector3 ( scale , scale , 1.0f );
				}
				yield return null;
			}

			// The last frame can overshoot; for instance, time 0.17 gives 0.9 + 0.1*0.09/0.08 =
			// 1.0125. The scale is therefore forced back to exactly 1 here.
			transform.localScale = new Vector3 ( 1.0f , 1.0f , 1.0f );
		}

		#endregion

	}

	//end of file
}
