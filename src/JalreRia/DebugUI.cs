/*
 * Debug and GM helper component. Start loads the gm_name text resource, if present, into a list of
 * trimmed lines. The info panel methods cache a show flag and text, and apply them only when their
 * UI references exist. CheckTestInput and ShowSettlement build sample reward and settlement data
 * and broadcast them with DgMsgID.ShowUI to open UI screens by name. The static flags are shared
 * by all instances, while the Stop flags belong to each instance.
 */
using MatchType = GameData.MatchType;
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using GameData;
using Global;
using protocol;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalreRia
{
    public class DebugUI : MonoBehaviour
    {
        private void Start()
        {
            // Resources.Load returns null when the asset is absent, and then the name list stays
            // empty.
            TextAsset textAsset = Resources.Load<TextAsset>("gm_name");
            if (textAsset != null)
            {
                // Splitting on '\n' alone leaves '\r' on Windows-style lines. Trim removes it
                // along with other whitespace, and blank lines are still added as empty strings.
                string[] array = textAsset.text.Split(new char[]
                {
                    '\n'
                });
                for (int i = 0; i < array.Length; i++)
                {
                    string str = array[i].Trim();
                    this.nameList.Add(str);
                }
            }
            // Start needs this object to exist: unlike OnDestroy, it does not check the Find
            // result before reading its transform.
            GameObject gameObject = GameObject.Find("UILayer/Canvas/ugui_debug");
            Transform transform = gameObject.transform.Find("btn_debug");
            if (transform != null)
            {
            }
        }

        private void OnDestroy()
        {
            // The null checks let teardown run even when the debug canvas is absent.
            GameObject gameObject = GameObject.Find("UILayer/Canvas/ugui_debug");
            if (gameObject != null)
            {
                Transform transform = gameObject.transform.Find("btn_debug");
                if (transform != null)
                {
                }
            }
            if (this.btn_info_close != null)
            {
            }
        }

        /// <summary>
        /// ShowGmUI is static, so a click on any instance flips the one shared value.
        /// </summary>
        private void OnDebugUIClick()
        {
            DebugUI.ShowGmUI = !DebugUI.ShowGmUI;
        }

        /// <summary>
        /// Stores 0 under the Enabel_GM_Info_Panel key in PlayerPrefs, which persists across runs,
        /// then hides the panel.
        /// </summary>
        private void OnCloseInfo()
        {
            PlayerPrefs.SetInt("Enabel_GM_Info_Panel", 0);
            this.ShowInfoPanel(false);
        }

        /// <summary>
        /// The flag is stored even when the scroll view reference is null, so the requested state
        /// is kept.
        /// </summary>
        public void ShowInfoPanel(bool bShow)
        {
            this.bShowInfo = bShow;
            if (this.info_scrollView != null)
            {
                this.info_scrollView.gameObject.SetActive(this.bShowInfo);
            }
        }

        /// <summary>
        /// As in ShowInfoPanel, the text is cached in strInfo whether or not the text component
        /// exists.
        /// </summary>
        public void SetInfo(string str)
        {
            this.strInfo = str;
            if (this.txt_info != null)
            {
                this.txt_info.text = str;
            }
        }

        private void Update()
        {
        }

        private void CheckTestInput()
        {
            // GetKeyDown is true only in the frame the key goes down, so holding G sends a single
            // broadcast. The G case builds a three-item reward list and an empty convert list, and
            // the H case does nothing.
            if (Input.GetKeyDown(KeyCode.G))
            {
                List<PrizeShowItem> list = new List<PrizeShowItem>();
                PrizeShowItem item = new PrizeShowItem
                {
                    item_id = 6801,
                    count = 20
                };
                list.Add(item);
                PrizeShowItem item2 = new PrizeShowItem
                {
                    item_id = 6802,
                    count = 20
                };
                list.Add(item2);
                PrizeShowItem item3 = new PrizeShowItem
                {
                    item_id = 7,
                    count = 1000
                };
                list.Add(item3);
                List<ConvertItem> arg = new List<ConvertItem>();
                // The receiver gets both lists in one object[], the reward list first and the
                // convert list second.
                Messenger.Broadcast<string, object>(DgMsgID.ShowUI, "UITaskDoneTipCtrl", new object[]
                {
                    list,
                    arg
                });
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
            }
        }

        /// <summary>
        /// Builds a two-player free-fight result with one player per team, the first marked MVP. It
        /// sorts each team by camp_pos and broadcasts the result to open UIFreeFightSettlementCtrl.
        /// </summary>
        private void ShowSettlement()
        {
            FFSettlementParam ffsettlementParam = new FFSettlementParam();
            ffsettlementParam.angleView = RoomAngleOfView.RoomAngleOfView_Closer;
            ffsettlementParam.battleTime = 89;
            ffsettlementParam.type = MatchType.MatchType_FreeFight_MIX;
            ffsettlementParam.winCamp = eCampKind.eCamp_2;
            FFSettlementPlayer ffsettlementPlayer = new FFSettlementPlayer();
            ffsettlementPlayer.playerId = 111111111L;
            ffsettlementPlayer.camp = eCampKind.eCamp_1;
            ffsettlementPlayer.camp_pos = 1;
            ffsettlementPlayer.sNickName = "11111wanjia";
            ffsettlementPlayer.headIcon = 700201;
            ffsettlementPlayer.max_combo_count = 23;
            ffsettlementPlayer.max_combo_count_history = 33;
            ffsettlementPlayer.max_combo_damage = 8888;
            ffsettlementPlayer.max_combo_damage_history = 9999;
            ffsettlementPlayer.remain_hp = 45;
            ffsettlementPlayer.remain_buddy_num = 2;
            ffsettlementPlayer.final_score = 18888;
            ffsettlementPlayer.isMvp = true;
            ffsettlementParam.team_1.Add(ffsettlementPlayer);
            FFSettlementPlayer ffsettlementPlayer2 = new FFSettlementPlayer();
            ffsettlementPlayer2.playerId = 22222222L;
            ffsettlementPlayer2.camp = eCampKind.eCamp_2;
            ffsettlementPlayer2.camp_pos = 1;
            ffsettlementPlayer2.sNickName = "22222wanjia";
            ffsettlementPlayer2.headIcon = 700301;
            ffsettlementPlayer2.max_combo_count = 33;
            ffsettlementPlayer2.max_combo_count_history = 43;
            ffsettlementPlayer2.max_combo_damage = 6666;
            ffsettlementPlayer2.max_combo_damage_history = 7777;
            ffsettlementPlayer2.remain_hp = 33;
            ffsettlementPlayer2.remain_buddy_num = 1;
            ffsettlementPlayer2.final_score = 17900;
            ffsettlementParam.team_2.Add(ffsettlementPlayer2);
            // Sorting runs after the players are added. With one player per team the order cannot
            // change, but the same comparer also orders larger teams.
            ffsettlementParam.team_1.Sort(new Comparison<FFSettlementPlayer>(this.SortTeam));
            ffsettlementParam.team_2.Sort(new Comparison<FFSettlementPlayer>(this.SortTeam));
            Messenger.Broadcast<string, object>(DgMsgID.ShowUI, "UIFreeFightSettlementCtrl", ffsettlementParam);
        }

        /// <summary>
        /// Comparison for List.Sort. A null on either side counts as equal; otherwise the shared
        /// m_sorter is cleared, given one camp_pos rule for this pair, and returns the result.
        /// </summary>
        private int SortTeam(FFSettlementPlayer player_1, FFSettlementPlayer player_2)
        {
            if (player_1 == null || player_2 == null)
            {
                return 0;
            }
            this.m_sorter.Clear();
            this.m_sorter.AddSortRule<int>(player_1.camp_pos, player_2.camp_pos, true);
            return this.m_sorter.DoSort();
        }

        public static bool bUpdate;

        public static bool bUpdateMainState;

        public static bool bUpdateFileSystem;

        public static bool bUpdateManager;

        public static bool bUpdateAsset;

        public static bool bUpdateData;

        public static bool bUpdateStage;

        public bool StopUpdate = false;

        public bool StopUpdateMainState = false;

        public bool StopUpdateFileSystem = false;

        public bool StopUpdateManager = false;

        public bool StopUpdateAsset = false;

        public bool StopUpdateData = false;

        public bool StopUpdateStage = false;

        public bool bShowInfo;

        public string strInfo;

        private Transform info_scrollView;

        private Transform btn_info_close;

        private TextMeshProUGUI txt_info;

        public static bool ShowGmUI = false;

        public static bool GmUIDisplay = false;

        public static string testlostPacket = "";

        public static int count = 1;

        private List<string> nameList = new List<string>();

        private Sorter m_sorter = new Sorter();

        private class TestClass
        {
            public TestClass()
            {
            }

            public int index;

            public int level;
        }
    }
}
