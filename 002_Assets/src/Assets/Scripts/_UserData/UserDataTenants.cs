/*
 * Keeps the player's tenant list and team lineup in static state, publishes both to subscribers,
 * and syncs changes with the server through request objects. Loads and edits of the list go
 * through SetUserDataTenants. It replaces Data, whose setter rebuilds the id lookup and both team
 * arrays, then recomputes the max-level ids and sends everything out. ChangeTeam edits only the
 * working lineup and publishes the team. CommitTeam sends that lineup to the server, and a
 * successful reply folds it into Data through CommitTeamLocal. Selling, accepting presents and
 * expanding the box each use a small nested subscriber whose callback applies the server's answer.
 */
using EldeVio;
using BriteVel;
using EldeVio.House;
using System.Collections.Generic;
using EldeVio.Request;
using System;
using System.Linq;
namespace House
{
    public class UserDataTenants : MonoSingleton<UserDataTenants, MonoProxyDestroy>, IRequestSubscriber<ChangeTeam.Result>
    {
        /// <summary>
        /// Reply to the request sent by CommitTeam. On failure nothing is rolled back, so
        /// currentTeamIds keeps the uncommitted edits while Data.team still holds the last
        /// committed lineup.
        /// </summary>
        void IRequestSubscriber<ChangeTeam.Result>.Callback(ChangeTeam.Result changeTeamResult)
        {
            if (changeTeamResult.success)
            {
                CommitTeamLocal();
            }
            else
            {
            }
        }

        /// <summary>
        /// Box capacity, compared against the tenant count by IsTenantBoxFull and replaced after a
        /// successful box expansion.
        /// </summary>
        private static int maxTenant;
        private static int overallMaxTenant;


        /// <summary>
        /// Working lineup by slot, where null marks an empty slot; it can run ahead of Data.team
        /// until a commit succeeds.
        /// </summary>
        private static string[] currentTeamIds;
        /// <summary>
        /// Tenants matching currentTeamIds slot by slot, kept in step by the Data setter and by
        /// ChangeTeam.
        /// </summary>
        private static Tenant[] currentTeam;

        private static PublisherMass<Tenant[]> publisherTeam = new PublisherMass<Tenant[]>();

        private static PublisherMass<Tenant[]> publisherTenants = new PublisherMass<Tenant[]>();
        private static Dictionary<string, Tenant> dicIdTenant = new Dictionary<string, Tenant>();
        /// <summary>
        /// Ids of tenants whose lvl has reached maxLevel, rebuilt on every SetUserDataTenants.
        /// </summary>
        private static List<string> maxReachedTenantIds = new List<string>();

        private static TenantData data;

        /// <summary>
        /// Set when the singleton is constructed and cleared by MonoSingletonClear; it gates the
        /// immediate replay to new subscribers.
        /// </summary>
        private static bool isInitilized = false;

        private static TenantData Data
        {
            get
            {
                return data;
            }

            // Rebuilds every derived structure from the new value, so all state changes to the
            // tenant list pass through here. Dictionary.Add throws if two tenants share an id.
            set
            {
                data = value;
                dicIdTenant = new Dictionary<string, Tenant>();


                for (int i = 0; i < data.tenants.Length; i++)
                {
                    Tenant t = data.tenants[i];
                    dicIdTenant.Add(t.ally.unit.id, t);
                }

                // The team ids are cloned so that later edits to currentTeamIds never write into
                // Data.team.tenants, which CommitTeam compares against.
                string[] teamRaw = (string[])Data.team.tenants.Clone();
                Tenant[] teamTenants = new Tenant[teamRaw.Length];
                for (int i = 0; i < teamTenants.Length; i++)
                {
                    string id = teamRaw[i];
                    // Null ids leave the slot at its default value, and any other id must exist in
                    // dicIdTenant or the lookup throws.
                    if (id != null)
                        teamTenants[i] = dicIdTenant[teamRaw[i]];
                }
                currentTeam = teamTenants;

                currentTeamIds = teamRaw;
            }
        }


        public static void SetOverallMaxTenant(int max)
        {
            overallMaxTenant = max;
        }

        /// <summary>
        /// maxTenant is assigned after SetUserDataTenants has already published, so subscribers
        /// notified during that send still see the previous capacity.
        /// </summary>
        public static void SetData(Tenant[] tenants, Team team, int max)
        {
            SetUserDataTenants(tenants, team,false);

            maxTenant = max;
        }



        public static int GetOverallMaxTenant()
        {
            return overallMaxTenant;
        }
        public static int GetMaxTenant()
        {
            return maxTenant;
        }

        /// <summary>
        /// Full when the count reaches capacity. For example, maxTenant 50 with 50 tenants returns
        /// true, and so does any count above 50.
        /// </summary>
        public static bool IsTenantBoxFull()
        {
            return maxTenant <= dicIdTenant.Count;
        }

        public static void Activate()
        {
            InitHouse.Subscribe(new InitHouseSubscriber());
        }

        class InitHouseSubscriber : ISubscriberDataOnly<bool>
        {
            /// <summary>
            /// Only a true event triggers a reload-and-publish; false is ignored.
            /// </summary>
            void ISubscriberDataOnly<bool>.Event(bool eventData)
            {
                if (eventData)
                {
                    Initilize();

                    SendAll();
                }
            }
        }


        /// <summary>
        /// The single path that replaces the whole tenant list. updateUnitIconStorage is true for
        /// adds and removals and false for initial data and level-ups.
        /// </summary>
        static void SetUserDataTenants(Tenant[] tenants, Team team, bool updateUnitIconStorage)
        {
            Data = new TenantData(tenants, team);
            if (updateUnitIconStorage)
            {
                ImageManagerUnit.UpdateStorage();
            }

            maxReachedTenantIds.Clear();
            for (int i = 0; i < tenants.Length; i++)
            {
                Tenant t = tenants[i];
                if (t.lvl >= t.maxLevel)
                {
                    maxReachedTenantIds.Add(t.ally.unit.id);
                }
            }

            SendAll();
        }

        static void SendAll()
        {
            publisherTenants.Send(Data.tenants);

            publisherTeam.Send(currentTeam);
        }

        protected override void Constructor()
        {
            base.Constructor();
            isInitilized = true;
        }

        /// <summary>
        /// Registers the subscriber and, if data is already loaded and the singleton exists, sends
        /// it the current list at once so it does not wait for the next change.
        /// </summary>
        public static void SubscribeToAllTenants(ISubscriberDataOnly<Tenant[]> subscriber)
        {
            publisherTenants.Add(subscriber);
            if (dicIdTenant.Count > 0 && isInitilized)
            {
                subscriber.Event(Data.tenants);
            }
        }
        public static void SubscribeToTeam(ISubscriberDataOnly<Tenant[]> subscriber)
        {
            publisherTeam.Add(subscriber);
            if (dicIdTenant.Count > 0 && isInitilized)
            {
                subscriber.Event(currentTeam);
            }
        }


        /// <summary>
        /// Only the all-tenants publisher has an unsubscribe; team subscribers stay registered
        /// until MonoSingletonClear replaces the publisher.
        /// </summary>
        public static void UnSubscribeToAllTenants(object subscriber)
        {
            publisherTenants.Remove(subscriber);
        }


        /// <summary>
        /// Returns -1 both for an empty slot and for an id that is not in the tenant list. An
        /// out-of-range teamIndex throws.
        /// </summary>
        public static int TeamIndexToTenantIndex(int teamIndex)
        {
            string id = currentTeamIds[teamIndex];
            if (id != null)
            {
                for (int i = 0; i < Data.tenants.Length; i++)
                {
                    if (Data.tenants[i].ally.unit.id == id)
                        return i;
                }
            }

            return -1;
        }
        public static string GetTeamIDbyIndex(int index)
        {
            return currentTeamIds[index];
        }
        /// <summary>
        /// Inverse of TeamIndexToTenantIndex: finds which team slot holds the tenant at this list
        /// index, or -1 if it is not in the team.
        /// </summary>
        public static int GetRoomIndexByTenantIndex(int index)
        {
            Tenant t = GetTenantByIndex(index);
            for (int i = 0; i < currentTeamIds.Length; i++)
            {
                if (currentTeamIds[i] == t.ally.unit.id)
                {
                    return i;
                }
            }
            return -1;
        }
        public static Tenant GetTenantByTeamIndex(int index)
        {
            string id = currentTeamIds[index];
            // An empty slot yields a new Tenant(), but a non-null id missing from the lookup
            // throws KeyNotFoundException.
            return id != null ? dicIdTenant[id] : new Tenant();
        }

        public static Tenant GetTenantByIndex(int index)
        {
            if (index < 0 || index >= Data.tenants.Length)
                return new Tenant();

            return Data.tenants[index];
        }
        public static int GetIndexById(string id)
        {
            for (int i = 0; i < Data.tenants.Length; i++)
            {
                if(id == Data.tenants[i].ally.unit.id)
                {
                    return i;
                }
            }

            return -1;
        }
        public static Tenant GetTenantById(string id)
        {
            if (dicIdTenant.ContainsKey(id))
            {
                return dicIdTenant[id];
            }
            else
            {
                return new Tenant();
            }
        }

        public static int GetTenantIndex(string id)
        {
            return Data.GetTenantIndex(id);
        }


        /// <summary>
        /// Array.Clone is shallow, so callers may reorder or replace entries without touching the
        /// stored array.
        /// </summary>
        public static Tenant[] GetAllTenants()
        {
            return Data.TenantsClone;
        }


        /// <summary>
        /// Puts id into teamIndex and blanks any other slot already holding it, so one tenant never
        /// fills two slots. For example, [a, b, null] with ChangeTeam(2, "a") becomes [null, b, a].
        /// Nothing is committed to Data or the server here.
        /// </summary>
        public static void ChangeTeam(int teamIndex, string id)
        {
            List<string> idss = new List<string>(currentTeamIds.Length);
            for (int i = 0; i < currentTeamIds.Length; i++)
            {
                string idTemp = currentTeamIds[i];
                if (idTemp == id && i != teamIndex)
                    idss.Add(null);
                else if (i == teamIndex)
                    idss.Add(id);
                else
                    idss.Add(idTemp);
            }

            currentTeamIds = idss.ToArray();

            // Sized from currentTeam, which must match currentTeamIds in length, or the loop
            // indexes past one of them.
            Tenant[] team = new Tenant[currentTeam.Length];

            for (int i = 0; i < team.Length; i++)
            {
                string idTemp = currentTeamIds[i];
                if (idTemp != null)
                    team[i] = dicIdTenant[idTemp];
                else
                    team[i] = new Tenant();
            }

            currentTeam = team;

            publisherTeam.Send(team);
        }
        public static void ChangeTeam(int teamIndex, int tenantIndex)
        {
            // Out-of-range tenant indexes are ignored silently rather than throwing.
            if (tenantIndex >= Data.tenants.Length || tenantIndex < 0)
                return;

            string id = Data.tenants[tenantIndex].ally.unit.id;
            ChangeTeam(teamIndex, id);
        }
        public static void ChangeTeam(int teamIndex, Tenant tenant)
        {
            ChangeTeam(teamIndex, tenant.ally.unit.id);
        }

        /// <summary>
        /// Sends a request only when the working lineup differs from Data.team by length or by any
        /// slot. A result of no change sends nothing and triggers no callback.
        /// </summary>
        public static void CommitTeam()
        {
            string[] tenants = Data.team.tenants;
            bool isDifferent = false;

            if(tenants.Length == currentTeamIds.Length)
            {
                for (int i = 0; i < tenants.Length; i++)
                {
                    if(tenants[i] != currentTeamIds[i])
                    {
                        isDifferent = true;
                        break;
                    }
                }
            }
            else
            {
                isDifferent = true;
            }

            if (isDifferent)
            {
                string[] newTeam = new string[currentTeamIds.Length];
                for (int i = 0; i < currentTeamIds.Length; i++)
                {
                    if(currentTeamIds[i] == null)
                    {
                        // Empty slots are sent as the string "0" instead of null; locally they
                        // stay null.
                        newTeam[i] = 0.ToString();
                    }
                    else
                    {
                        newTeam[i] = currentTeamIds[i];
                    }
                }

                // Instance is the subscriber, so the reply reaches the Callback above, which runs
                // CommitTeamLocal on success.
                Connection.Net.Request(new ChangeTeam(new Team(newTeam), Instance));
            }
        }

        public static void CommitTeamLocal()
        {
            // Passing currentTeamIds through the setter clones it again, so Data.team and the
            // working lineup stay separate arrays afterwards.
            Data = new TenantData(Data.tenants, new Team(currentTeamIds));
            SendAll();
        }

        public static string[] GetMaxLevelTenantIds()
        {
            return maxReachedTenantIds.ToArray();
        }

        /// <summary>
        /// Indexes are turned into ids before the request, and the reply removes by id, so list
        /// reordering in between does not change which tenants are removed.
        /// </summary>
        public static void SellTenants(int[] tenantIndexies)
        {
            string[] tIds = new string[tenantIndexies.Length];
            for (int i = 0, len = tIds.Length; i < len; i++)
            {
                tIds[i] = GetTenantByIndex(tenantIndexies[i]).ally.unit.id;
            }

            new TenantSeller(tIds);
        }

        /// <summary>
        /// Builds the set of surviving ids and then blanks each team slot whose id is not a
        /// survivor. Slots that were already null stay null because a lookup of null never matches.
        /// </summary>
        public static void RemoveTenants(string[] tenantIds)
        {
            HashSet<string> hashDeletingIds = new HashSet<string>();
            for (int i = 0, len = tenantIds.Length; i < len; i++)
            {
                hashDeletingIds.Add(tenantIds[i]);
            }


            List<Tenant> tenants = new List<Tenant>();
            Tenant[] tens = Data.tenants;
            HashSet<string> hash = new HashSet<string>();
            for (int i = 0, len = tens.Length; i < len; i++)
            {
                Tenant t = tens[i];
                string id = t.ally.unit.id;
                if (!hashDeletingIds.Contains(id))
                {
                    hash.Add(id);
                    tenants.Add(t);
                }
            }

            // This is the array held by Data.team itself, so the loop below edits the committed
            // lineup in place before it is rebuilt.
            string[] oldTeam = Data.team.tenants;

            //刪去隊伍
            for (int i = 0, len = oldTeam.Length; i < len; i++)
            {
                if (!hash.Contains(oldTeam[i]))
                {
                    oldTeam[i] = null;
                }
            }
            SetUserDataTenants(tenants.ToArray(), new Team(oldTeam), true);
        }
        public static void AddTenant(Tenant newTenant)
        {
            List<Tenant> tenants = new List<Tenant>(Data.tenants);
            tenants.Add(newTenant);


            // The new tenant fills only the first empty slot. With a full team it joins the list
            // but not the lineup.
            bool vacancyTeamSlot = false;
            for (int i = 0, len = currentTeamIds.Length; i < len; i++)
            {
                if (currentTeamIds[i] == null)
                {
                    currentTeamIds[i] = newTenant.ally.unit.id;
                    vacancyTeamSlot = true;
                    break;
                }
            }
            if (vacancyTeamSlot)
            {
                // Runs before the list is rebuilt, so the comparison is against the old Data.team.
                // The server reply later calls CommitTeamLocal.
                CommitTeam();
            }

            SetUserDataTenants(tenants.ToArray(), new Team(currentTeamIds), true);
        }

        public static void ClaimRecivedTenant(string[] presentIds, Action callbak)
        {
            new AcceptReceivedTenants(presentIds, callbak);
        }


        /// <summary>
        /// The tenant passed in is written back first. Removal then starts at index 1, so the first
        /// id in tenantsIds is never removed, and null entries are skipped.
        /// </summary>
        public static void FuseTenant(string[] tenantsIds, Tenant tenant)
        {
            LevelUpTenant(tenant);

            List<string> ids = new List<string>();
            for (int i = 1, len = tenantsIds.Length; i < len; i++)
            {
                if (tenantsIds[i] != null)
                {
                    ids.Add(tenantsIds[i]);
                }
            }
            RemoveTenants(ids.ToArray());
        }

        /// <summary>
        /// Replaces the entry with the same id in a copy of the list. If no id matches, the
        /// unchanged list is republished.
        /// </summary>
        public static void LevelUpTenant(Tenant tenant)
        {
            Tenant[] tenantsClone = Data.TenantsClone;

            for (int i = 0, len = tenantsClone.Length; i < len; i++)
            {
                if (tenantsClone[i].ally.unit.id == tenant.ally.unit.id)
                {
                    tenantsClone[i] = tenant;
                    break;
                }
            }

            SetUserDataTenants(tenantsClone, new Team(currentTeamIds), false);
        }



        protected override void MonoSingletonClear()
        {
            publisherTeam = new PublisherMass<Tenant[]>();
            publisherTenants = new PublisherMass<Tenant[]>();
            isInitilized = false;
        }

        /// <summary>
        /// Fire-and-forget: the request object is kept alive only by the pending request.
        /// </summary>
        public static void MonsterBoxExpan(Action callback)
        {
            new ExpanMonsterBox(callback);
        }

        class ExpanMonsterBox : IRequestSubscriber<MonsterBoxExpand.Response>
        {
            Action callback;
            public ExpanMonsterBox(Action callback)
            {
                Connection.Net.Request(new MonsterBoxExpand(this));
                this.callback = callback;
            }

            void IRequestSubscriber<MonsterBoxExpand.Response>.Callback(MonsterBoxExpand.Response data)
            {
                // Success updates capacity and diamonds, NoDiamonds shows a popup, and other
                // results change nothing. The callback runs in every case.
                switch (data.result)
                {
                    case MonsterBoxExpand.Response.Result.Success:
                        maxTenant = data.monsterBoxLength;
                        UserDataResources.UpdateResource(UserResourceType.Diamond, data.diamond);
                        break;
                    case MonsterBoxExpand.Response.Result.NoDiamonds:
                        MaisonGUI.PopupOK.Show("序號無法使用", "Please try again later", null);
                        break;
                }
                callback.Invoke();
            }
        }
        

        /// <summary>
        /// Pairs the full tenant array with the committed team. Being a struct, it is replaced as a
        /// whole by the Data setter instead of being edited field by field.
        /// </summary>
        struct TenantData
        {
            public Tenant[] tenants;
            public Team team;

            public TenantData(Tenant[] allTenants, Team team)
            {
                tenants = allTenants;
                this.team = team;
            }

            public Tenant[] TenantsClone
            {
                get
                {
                    // A missing array yields an empty one, so callers can loop without a null
                    // check.
                    if(tenants == null)
                    {
                        return new Tenant[0];
                    }
                    else
                    {
                        return (Tenant[])tenants.Clone();
                    }
                }
            }

            /// <summary>
            /// Returns -1 when no tenant has the id. Array.FindIndex throws if tenants is null.
            /// </summary>
            public int GetTenantIndex(string id)
            {
                int index = Array.FindIndex(tenants, (obj) => obj.ally.unit.id == id);
                return index;
            }
        }



        class TenantSeller : IRequestSubscriber<SellTenants.Response>
        {
            string[] tenantsToSell;
            public TenantSeller(string[] tenantsToSell)
            {
                this.tenantsToSell = tenantsToSell;
                Connection.Net.Request(new SellTenants(tenantsToSell, this));
            }

            /// <summary>
            /// Gold and the tenant list are updated only when the reply reports gold above zero.
            /// Otherwise the tenants stay and nothing is signalled.
            /// </summary>
            void IRequestSubscriber<SellTenants.Response>.Callback(SellTenants.Response data)
            {
                if (data.gold > 0)
                {
                    UserDataResources.UpdateResource(UserResourceType.Gold, data.gold);
                    RemoveTenants(tenantsToSell);
                }
            }
        }

        class AcceptReceivedTenants : IRequestSubscriber<AcceptPresentTenant.Response>
        {
            string[] presentIds;
            Action callback;

            public AcceptReceivedTenants(string[] fIds,Action callback)
            {
                Connection.Net.Request(new AcceptPresentTenant(fIds, this));
                this.callback = callback;
                this.presentIds = fIds;
            }
            
            void IRequestSubscriber<AcceptPresentTenant.Response>.Callback(AcceptPresentTenant.Response data)
            {
                if(data.result == AcceptPresentTenant.Response.Result.Success)
                {
                    // Each tenant is added separately, so each may take an empty team slot and
                    // send its own commit, and each one republishes the full list.
                    for (int i = 0; i < data.t.Length; i++)
                    {
                        AddTenant(data.t[i]);
                    }

                    UserDataPresent.RemovePresent(presentIds);
                    
                    // Presents are removed and the callback runs only on success. Any other result
                    // leaves both untouched and the caller is never called back.
                    callback.Invoke();
                }
            }
        }
    }
}
