/*
 * Drives start-up from scene start to the house. Boot resets the house state and localization,
 * then, once a language is chosen, ShowTitle connects, handshakes and asks for the master data.
 * OnGameData fills the databases and arms the title screen's button, whose first touch either
 * loads the house or walks a new player through the terms and a name before the account is
 * created. ResourceManager compares the server's resource list with the files under
 * persistentDataPath by MD5, downloads the changed ones one at a time, stores the new version in
 * PlayerPrefs and boots the Welcome scene again through Load.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using BriteVel;
using BriteVel.Asset;
using Connection;
using EldeVio.Request;
using MaisonGUI;

namespace Welcome
{
	// The title and the boot: language, title screen, connection, resources, master data, touch to start, a new player's
	// terms and name, then the house.
	public static class InitWelcome
	{
		// Back to the title (after a server error or a refused handshake): the Welcome scene boots again.
		public static void Load()
		{
			Root.SceneManager.LoadScene(Root.SceneManager.Scene.Welcome, null);
		}

		// Run by the Welcome scene when it starts.
		public static void Boot()
		{
			Root.SceneManager.HideLoadingScreen();
			PushNoticeManager.Init();
			House.InitHouse.Reset();
			Root.UserSettings.ApplySettings();
			LocalManager.Clear();
			LocalManager.SetLanguage(Root.UserSettings.GetLocalizationLanguage());
			LocalManager.AddLocalFile(LocalFile.GetFrom(Application.dataPath + "/Resources/"));

			// On a first run no language is saved yet, so the popup stores the choice and sets it
			// on LocalManager again, because the language set above was read before any choice
			// existed.
			if (Root.UserSettings.IsLanguageSelected())
			{
				ShowTitle();
			}
			else
			{
				PopupLanguageSelection.ShowPopup(language =>
				{
					Root.UserSettings.SetLanguage(language);
					LocalManager.SetLanguage(Root.UserSettings.GetLocalizationLanguage());
					ShowTitle();
				});
			}
		}

		static void ShowTitle()
		{
			MGUI.WelcomeScreen.Show();
			Net.ConnectToMaster();
			// The game data request is sent only from the handshake callback, so it goes out after
			// the handshake has answered, and its result arrives in OnGameData.
			Net.RequestHandshake(() => Net.Request(new GameData(new Net.RequestListener<GameData.GameDataZip>(OnGameData))));
		}

		static void OnGameData(GameData.GameDataZip zip)
		{
			// The start button is activated only after every database below is filled, so a touch
			// cannot reach the house before the master data is in place.
			EldeVio.Client.GameData data = zip.DecompressGameData();
			DataBase.World.SetData(data.map);
			DataBase.Units<Battle.ConflictSideEnemy>.SetData(data.enemies.enemy);
			DataBase.Weapons.SetData(data.weapons);
			DataBase.Furniture.SetData(data.furniture);
			DataBase.Gacha.SetData(data.gacha);
			DataBase.TenantLevel.SetData(data.tenantLevel);
			DataBase.Tutorial.SetData(data.tutorals);
			DataBase.Magic.SetData(data.magic);
			DataBase.Item.SetData(data.item);
			DataBase.Tips.SetData(data.tips);
			Battle.SummonPointsGenerator.SetSettings(data.summonPointsSet);
			House.UserDataResources.SetStaminaRecoveryInterval(data.stmnaRecvryInter);
			House.UserDataTenants.SetOverallMaxTenant(data.overallTenantMax);

			MGUI.WelcomeScreen.ActivateButton();
			MGUI.WelcomeScreen.OnTouchOnce(OnTouchToStart);
		}

		static void OnTouchToStart()
		{
			MGUI.WelcomeScreen.DeactivateButton();
			// The button is turned off before anything else, so a later tap does not start the
			// same path again while the house or the popups load.
			if (!Root.User.IsNew())
			{
				House.InitHouse.Load();
				return;
			}
			// A new player must accept the terms and then give a name; the new-user request is
			// sent only after both, and its callback loads the house just as an existing player's
			// path does.
			PopupTermsOfUse.Show(PopupTermsOfUse.Type.UserAgreement, () =>
				PopupNamePromt.Show(name =>
					new Root.User.RequestNewUser(name, Root.UserSettings.GetLanguage(), () => House.InitHouse.Load())));
		}
	}

	// The downloaded resources: the version the player holds, and its update from the resource server.
	public static class ResourceManager
	{
		const string PREF_KEY_VERSION = "resourceVersion";

		public static int Version
		{
			// This is 0 until an update has finished, since the key is written only after the last
			// file of a download is in place.
			get { return PlayerPrefs.GetInt(PREF_KEY_VERSION, 0); }
		}

		// Asks which resources the server has now, downloads those that changed once the player agrees, then boots again.
		public static void UpdateResources()
		{
			Net.Request(new DownloadableResources(new Net.RequestListener<EldeVio.Client.Resources>(resources =>
			{
				List<EldeVio.Client.Resources.Data> changed = new List<EldeVio.Client.Resources.Data>();
				float size = 0f;
				foreach (EldeVio.Client.Resources.Data data in resources.resources)
				{
					if (!IsUpToDate(data))
					{
						changed.Add(data);
						size += data.size;
					}
				}
				// Sizes are summed in bytes and shown in megabytes: changed files of 1,048,576 and
				// 2,097,152 bytes give 3,145,728 / 1,048,576 = 3.0. Download starts only from the
				// popup's confirm callback, and with nothing changed it saves the version and
				// boots again at once.
				PopupDownload.Show(size / (1024f * 1024f), () => new Download(changed, resources.version).Next());
			})));
		}

		static string LocalPath(EldeVio.Client.Resources.Data data)
		{
			return Application.persistentDataPath + "/" + data.path;
		}

		static bool IsUpToDate(EldeVio.Client.Resources.Data data)
		{
			string path = LocalPath(data);
			// A missing file, or one whose MD5 differs from the server's, counts as out of date.
			// The local server builds its hashes with the same Md5 below, so both sides compare
			// lowercase hex strings.
			return File.Exists(path) && Md5(File.ReadAllBytes(path)) == data.md5;
		}

		public static string Md5(byte[] bytes)
		{
			// BitConverter gives pairs joined by dashes, such as "9E-10-7D"; removing the dashes
			// and lowering the case yields the 32-character hex string that the resource list
			// holds.
			return System.BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
		}

		// Downloads the files one after another, each to its place under persistentDataPath.
		class Download : ISubscriber<string[], int>
		{
			readonly List<EldeVio.Client.Resources.Data> files;
			readonly int version;
			/// <summary>
			/// This is the position of the next file to fetch, and it grows by one for each file
			/// that is written.
			/// </summary>
			int index;

			public Download(List<EldeVio.Client.Resources.Data> files, int version)
			{
				this.files = files;
				this.version = version;
			}

			public void Next()
			{
				// The version is saved only after the last file is written, so an interrupted
				// update keeps the old version, and the next check fetches again whatever still
				// differs.
				if (index == files.Count)
				{
					PlayerPrefs.SetInt(PREF_KEY_VERSION, version);
					PlayerPrefs.Save();
					InitWelcome.Load();
					return;
				}
				string url = Settings.ResourcePath.AmazoneFolder + files[index].path;
				// The index travels as the loader's event id and comes back in Event to pick the
				// file's target. On an error the whole check restarts through UpdateResources, and
				// files that were already copied then pass IsUpToDate and are skipped.
				new LoaderWWWToFile<int>(new[] { url }, this, index, error => PopupDownload.ShowDownloadErrorMessage(UpdateResources)).Load();
			}

			void ISubscriber<string[], int>.Event(string[] eventData, int eventId)
			{
				string target = LocalPath(files[eventId]);
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				// The file at the path the loader reported is copied over any existing target,
				// into a directory created if needed, and is then deleted before the next file
				// starts.
				File.Copy(eventData[0], target, true);
				File.Delete(eventData[0]);
				index++;
				Next();
			}
		}
	}
}
