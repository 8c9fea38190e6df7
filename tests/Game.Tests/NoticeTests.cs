using System;
using System.IO;
using System.Reflection;
using GameData;
using GameModel;
using JalreRia;
using protocol;
using Xunit;

namespace Game.Tests
{
    public class NoticeTests : IClassFixture<StartedGame>
    {
        private const long HERO = 20011001100101;

        public NoticeTests(StartedGame game)
        {
        }

        // Each joined family's push, handed to its registered Imp as TcpProtocol does, reaches its model.
        [Fact]
        public void PushesOfTheJoinedFamiliesReachTheirModels()
        {
            ModelLayer models = ModelLayer.Instance;

            // a: a profile inside a reward push.
            PlayerProfile profile = new PlayerProfile();
            profile.profile_items.Add(new ProfileItem { ID = (int)PlayerAttrID.ID_LEVEL, int_value = 9 });
            Push("JalreRia.C2SActivityServiceImpl", new S2CChangeRewardNtf { profile = profile });
            Assert.Equal(9, models.playerModel.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));

            // b: bag change.
            S2CBagItemsChangesNtf bag = new S2CBagItemsChangesNtf { items_change_ntf = new ItemsChangeNtf() };
            bag.items_change_ntf.items_change.Add(new ItemChange { item = new Item { guid = 9001, item_id = 2, count = 33 } });
            new BagUpdateImp().BagItemsChangeNtf(null, bag, null);
            Assert.Equal(33L, models.bagModelData.getItemCount(2));

            // c: a hero with its attributes and skills; a wing from the shipped wing table.
            BuddyInfo buddy = new BuddyInfo { guid = HERO, template_id = 101, is_new = true };
            buddy.buddy_attrs = new BuddyAttribute { guid = HERO };
            buddy.buddy_skills = new SkillDetailInfo { guid = HERO };
            new C2SBuddyServiceImp().BuddyInfoNtf(null, new S2CBuddyInfoNtf { buddy = buddy }, null);
            Assert.True(models.heroModel.IsNew(HERO));
            Assert.NotNull(models.heroModel.FindHeroByGuid(HERO));

            C2SGetWingInfoResponse wings = new C2SGetWingInfoResponse();
            wings.winglist.Add(new WingInfo { id = 7001, template_id = 5001, improve_level = 2, star_level = 1 });
            new C2SItemServiceImp().WingItemListNtf(null, wings, null);
            Assert.Equal(1, models.wingModel.GetBuddyWingData(7001).tplData.nQuality);

            // A second hero whose attributes have not come yet: the owned heroes' states (the
            // guide panel's list) still come out, the last of a shared template id kept.
            BuddyInfo next = new BuddyInfo { guid = HERO + 1, template_id = 102 };
            next.buddy_attrs = new BuddyAttribute { guid = HERO + 1 };
            next.buddy_skills = new SkillDetailInfo { guid = HERO + 1 };
            new C2SBuddyServiceImp().BuddyInfoNtf(null, new S2CBuddyInfoNtf { buddy = next }, null);
            Assert.Equal(HERO + 1, models.heroModel.GetAllOwnHeroState(MatrixType.MATRIX_TYPE_MAIN)[0].guid);

            // d: another player's formation gives its master and attributes the profile's level.
            MatrixFightInfo other = new MatrixFightInfo { profile = new PlayerProfile { user_id = 424242 } };
            other.profile.profile_items.Add(new ProfileItem { ID = (int)PlayerAttrID.ID_LEVEL, int_value = 27 });
            Push("JalreRia.C2SMatrixServiceImp", other);
            Assert.Equal(27, models.playerOtherListData.GetPlayerCommonInfo(424242).MasterModelData.GetAttrbuteValue(AttrID.level));
            // In a team battle the local player's own id finds its entry, with its level.
            PlayerData self = new PlayerData { profile = new PlayerProfile { user_id = 515151 }, title = "" };
            self.profile.profile_items.Add(new ProfileItem { ID = (int)PlayerAttrID.ID_LEVEL, int_value = 31 });
            models.playerOtherListData.AddCurPlayerDataByTcp(self);
            WorldManager.Instance().IsTeam = true;
            try
            {
                Assert.Equal(31, models.playerOtherListData.GetPlayerCommonInfo(515151).MasterModelData.GetAttrbuteValue(AttrID.level));
            }
            finally
            {
                WorldManager.Instance().IsTeam = false;
            }

            // e: hero team-copy count.
            Push("JalreRia.C2SDynamicServiceImp", new S2CTeamCopyCountNtf { level_team_count = 4, profile = new PlayerProfile() });
            Assert.Equal(4, models.teamCopyModel.m_nUnifyBattleTimes);

            // n: the pushed PvP score reaches CopyEntryCtrl, which hands its PK info and profile on.
            PlayerProfile scored = new PlayerProfile();
            scored.profile_items.Add(new ProfileItem { ID = (int)PlayerAttrID.ID_LEVEL, int_value = 44 });
            Push("JalreRia.C2SDynamicServiceImp", new C2SGetDynamicScoreResponse { pkinfo = new PKInfo { today_pk_times = 8 }, profile = scored });
            Assert.Equal(8, models.pkModuleModel.GetPkInfo().ntodayPlayTimes);
            Assert.Equal(44, models.playerModel.GetPlayerAttrInt(PlayerAttrID.ID_LEVEL));

            // g: each blacklist push adds one entry and keeps the others.
            new C2SFriendService_Imp().BlackInfoNtf(null, new BlackInfo { user_id = 555 }, null);
            new C2SFriendService_Imp().BlackInfoNtf(null, new BlackInfo { user_id = 556 }, null);
            Assert.True(models.friendModuleData.IsInBlackList(555));
            Assert.True(models.friendModuleData.IsInBlackList(556));

            // j: achievements from the shipped table; the battle pass.
            AchievementList achieve = new AchievementList();
            achieve.achievement_challenge_list.Add(new AchievementInfo { aid = 1001, sta = 1, count = 3 });
            new NewDailAchieveServiceImp().AchieveListNtf(null, achieve, null);
            Assert.Equal(3, models.achievementModel.GetAchieveData(1001).count);

            S2CBattlePassInfoNtf pass = new S2CBattlePassInfoNtf { player_info = new BattlePassInfo { id = 3, level = 6 } };
            new BattlePassServiceImp().BattlePassInfoNtf(null, pass, null);
            Assert.Equal(6, models.battlePassData.GetBattlePassInfo(3).level);
        }

        // With the shipped hot settings a child's payment over the pushed VIP single limit is refused, one under it allowed.
        [Fact]
        public void AChildsPaymentOverTheSingleLimitIsRefused()
        {
            AntiAddictionModel anti = AntiAddictionModel.Get();
            anti.OnC2SLoginResponse(new C2SLoginResponse { is_child = true, today_left_sec = 3600 });
            try
            {
                Push("JalreRia.VIPPayServiceImp", new VipInfo { max_single_pay = 50, max_total_pay = 400 });
                Assert.False(anti.CheckPay(60));
                Assert.True(anti.CheckPay(40));
            }
            finally
            {
                anti.OnC2SLoginResponse(new C2SLoginResponse());
            }
        }

        // With the shipped hot settings a guest (an account of type 1) is limited: its payment is refused with the
        // bind prompt; a non-guest's is not.
        [Fact]
        public void AGuestsPaymentIsRefusedWithTheBindPromptANonGuestsIsNot()
        {
            AntiAddictionModel anti = AntiAddictionModel.Get();
            object prompt = null;
            Callback<string, object> open = (name, arg) => prompt = name == "UIAntiAddictionCtrl" ? arg : prompt;
            Global.Messenger.AddListener<string, object>(DgMsgID.UI_OPEN, open);
            try
            {
                ModelLayer.Instance.playerModel.LoginSuccessAddAccount("guest", "", "9001", "", "1");
                anti.OnC2SLoginResponse(new C2SLoginResponse());
                Assert.False(anti.CheckPay(5000));
                Assert.Equal(eUIAddictionPanelType.GuestBindTip, ((UIAntiAddictionArgs)prompt).uiType);
            }
            finally
            {
                Global.Messenger.RemoveListener<string, object>(DgMsgID.UI_OPEN, open);
                ModelLayer.Instance.playerModel.LoginSuccessAddAccount("player", "", "9002", "", "0");
                anti.OnC2SLoginResponse(new C2SLoginResponse());
            }
            Assert.True(anti.CheckPay(5000));
        }

        /// <summary>Hands a push to the notice method of the Imp that takes its type, as TcpProtocol.OnNotice does.</summary>
        private static void Push(string imp, object ntf)
        {
            object service = System.Activator.CreateInstance(typeof(BagUpdateImp).Assembly.GetType(imp), true);
            foreach (MethodInfo method in service.GetType().GetMethods())
            {
                ParameterInfo[] ps = method.GetParameters();
                if (ps.Length == 3 && ps[1].ParameterType == ntf.GetType())
                    method.Invoke(service, new object[] { null, ntf, null });
            }
        }

        // After-login replies, handed to LoginProtocolData's callbacks as RpcNet does, fill PvmModel and BagModelData.
        [Fact]
        public void AfterLoginRepliesFillPvmModelAndBagModelData()
        {
            ModelLayer models = ModelLayer.Instance;

            C2SCopyAllInfoResponse copies = new C2SCopyAllInfoResponse();
            PlayerCopyInfo group = new PlayerCopyInfo { groupid = 1 };
            group.copy_list.Add(new CopyLevelItem { copyid = 101, star = 7, times = 1 });
            copies.copyallinfo.Add(group);
            models.loginProtocolData.OnResCopyInfo(new C2SCopyAllInfoRequest(), copies, null);
            Assert.Equal(3, models.pvmModel.GetStarLevelByID(101));

            C2SGetPropInfoResponse props = new C2SGetPropInfoResponse();
            props.proplist.Add(new ItemInfo { item_guid = 9101, template_id = 1001, count = 5 });
            Reply("OnResGetPropItem", new C2SGetPropInfoRequest(), props);
            Assert.True(models.bagModel.dictAllStuff.ContainsKey(9101));
        }

        // After-login challenge replies give each struggle and treasure copy its stars; three make
        // it a three-star copy.
        [Fact]
        public void AfterLoginChallengeRepliesGiveTheStarsOfTheirCopies()
        {
            ChallengeModuleData challenge = ModelLayer.Instance.challengeModuleData;
            C2SContestAllInfoResponse contest = new C2SContestAllInfoResponse { info = new ContestInfo() };
            contest.info.contest_list.Add(new ContestItem { copy_id = 301, star = 3 });
            contest.info.contest_list.Add(new ContestItem { copy_id = 302, star = 2 });
            Reply("OnC2SContestAllInfoResponse", new C2SContestAllInfoRequest(), contest);
            Assert.True(challenge.IsCopyThreeStar(eGroupType.ChallengeCopy_CopyType_Struggle, 301));
            Assert.False(challenge.IsCopyThreeStar(eGroupType.ChallengeCopy_CopyType_Struggle, 302));

            C2STreasureAllInfoResponse treasure = new C2STreasureAllInfoResponse { info = new TreasureInfo() };
            treasure.info.treasure_list.Add(new TreasureItem { copy_id = 401, star = 3 });
            Reply("OnC2STreasureAllInfoResponse", new C2STreasureAllInfoRequest(), treasure);
            Assert.True(challenge.IsCopyThreeStar(eGroupType.ChallengeCopy_CopyType_Treasure, 401));
        }

        /// <summary>Hands a reply to LoginProtocolData's callback, as RpcNet does.</summary>
        private static void Reply(string callback, object request, object response)
        {
            typeof(LoginProtocolData).GetMethod(callback, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ModelLayer.Instance.loginProtocolData, new object[] { request, response, null });
        }
    }

    public class LoginStartTests
    {
        // The game (the Player in its own process) asks the anti-addiction config as login
        // begins, hands the social login's reply (a child with time left) to the model, which sends
        // its heartbeat, and checks unfinished orders once the after-login data is in: unpaid.
        [Fact]
        public void LoginStartsAntiAddictionAndTheOrderCheck()
        {
            // The server stand-in runs in this process and logs the HTTP calls it answers.
            StringWriter serverLog = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(serverLog));
            try
            {
                SessionTests.RunPlayer(180, "{\"reply\": \"LoginGate\", \"json\": {\"is_child\": true, \"today_left_sec\": 3600}}\n", "");
            }
            finally
            {
                Console.SetOut(console);
            }
            string log = serverLog.ToString();

            Assert.Contains("anti_addiction.v2.client.aas.getConfig", log);
            Assert.Contains("anti_addiction.v2.client.aas.heartbeat", log);
            Assert.Contains("order.finishget.php?player_id=", log);
            Assert.Contains("\"msg\":\"unpaid\"", log);
        }
    }
}
