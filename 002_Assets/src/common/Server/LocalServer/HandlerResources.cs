using System;
using EldeVio.House;
using EldeVio.Request;
using PresentData = EldeVio.House.PresentData;

namespace Connection.LocalServer
{
	/// <summary>
	/// A bigger monster box: a diamond for five more places, up to the master data's limit.
	/// </summary>
	public class HandlerMonsterBoxExpand : HandlerGeneric<MonsterBoxExpand>
	{
		public const int STEP = 5;

		public override object Handle(MonsterBoxExpand request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			MonsterBoxExpand.Response.Result result = user.maxTenant >= LocalData.Master.overallTenantMax ? MonsterBoxExpand.Response.Result.ReachedMaxLevel
				: user.resources.diamonds < 1 ? MonsterBoxExpand.Response.Result.NoDiamonds : MonsterBoxExpand.Response.Result.Success;
			if (result == MonsterBoxExpand.Response.Result.Success)
			{
				user.resources.diamonds--;
				user.maxTenant = Math.Min(user.maxTenant + STEP, LocalData.Master.overallTenantMax);
			}
			return request.BuildResponseData(new MonsterBoxExpand.Response(result, user.resources.diamonds, user.maxTenant));
		}
	}

	/// <summary>
	/// Refilling the stamina to the maou's maximum for a diamond.
	/// </summary>
	public class HandlerStaminaRefill : HandlerGeneric<StaminaRefill>
	{
		public override object Handle(StaminaRefill request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			if (user.resources.diamonds < 1)
			{
				return request.BuildResponseData(new StaminaRefill.Response(StaminaRefill.Response.Result.NoDiamonds, user.resources.diamonds));
			}
			user.resources.diamonds--;
			user.resources.stamina = new EldeVio.House.Resources.Stamina(user.maou.staminaMax, 0);
			return request.BuildResponseData(new StaminaRefill.Response(StaminaRefill.Response.Result.Success, user.resources.diamonds));
		}
	}

	/// <summary>
	/// The gold for watching an ad: the quest's reward again after a quest, else the ad's own award, once: its cooldown is then set; the answer is the player's gold.
	/// </summary>
	public class HandlerRewardAdBonus : HandlerGeneric<RewardAdBonus>
	{
		const float AD_COOLDOWN = 3600f;

		public override object Handle(RewardAdBonus request)
		{
			ref EldeVio.House.UserData user = ref LocalData.User;
			int index = (int)request.bonusType - 1;
			Quest quest = HandlerQuestBattle.FindQuest(request.stageId);
			bool known = request.bonusType == RewardAdBonus.Response.Type.QuestFinished ? quest.id != null : index < user.adClick.Length;
			if (!known)
			{
				return request.BuildResponseData(new RewardAdBonus.Response(RewardAdBonus.Response.Result.ErrorOccured, user.resources.gold, request.bonusType, user.adClick));
			}
			user.resources.gold += index < 0 ? quest.r.c : user.adClick[index].AwardCoins;
			if (index >= 0) user.adClick[index].Cooldown = AD_COOLDOWN;
			return request.BuildResponseData(new RewardAdBonus.Response(RewardAdBonus.Response.Result.Success, user.resources.gold, request.bonusType, user.adClick));
		}
	}

	/// <summary>
	/// Rating the game: once, for a present of diamonds in the mailbox.
	/// </summary>
	public class HandlerRateUs : HandlerGeneric<RateUs>
	{
		public override object Handle(RateUs request)
		{
			if (LocalData.Rated)
			{
				return request.BuildResponseData(new RateUs.Response(false, new PresentData[0]));
			}
			LocalData.Rated = true;
			return request.BuildResponseData(new RateUs.Response(true, new[] { LocalData.Send(PresentData.PresentType.Diamonds, "0", 3, "Thank you") }));
		}
	}

	/// <summary>
	/// The resources to download: every file the resource server holds (Config.RESOURCE_FOLDER), at the server's resource version.
	/// </summary>
	public class HandlerDownloadableResources : HandlerGeneric<DownloadableResources>
	{
		// Raised when the served files change.
		public const int VERSION = 2;

		public override object Handle(DownloadableResources request)
		{
			string folder = Settings.Config.RESOURCE_FOLDER;
			string[] files = System.IO.Directory.GetFiles(folder, "*", System.IO.SearchOption.AllDirectories);
			EldeVio.Client.Resources.Data[] data = new EldeVio.Client.Resources.Data[files.Length];
			for (int i = 0; i < files.Length; i++)
			{
				byte[] bytes = System.IO.File.ReadAllBytes(files[i]);
				data[i] = new EldeVio.Client.Resources.Data(files[i].Substring(folder.Length).Replace('\\', '/'), Welcome.ResourceManager.Md5(bytes), bytes.Length);
			}
			return request.BuildResponseData(new EldeVio.Client.Resources(VERSION, data));
		}
	}
}
