/*
 * Decides when to ask the player for an app store review and records the answer in PlayerPrefs.
 * Initialize loads every comment-tip table row into commentDataList and then restores the saved
 * "done" and "later" flags, so the table has to be parsed before GetState runs. Level-up and
 * copy-end messages look up a matching row, and ShowCommentTip queues a copy of that row for the
 * comment tip UI. No prompt is shown unless the current platform setting carries a review URL, and
 * none once the player has commented.
 */
using System.Collections.Generic;
using Tableload;
using UnityEngine;
using UnityEngine.Events;

namespace GameModel
{
    public class CommentModel : ModelData
    {
        /// <summary>
        /// One entry per table row, in the table dictionary's enumeration order; the lookups below
        /// return the first match in this order.
        /// </summary>
        public List<CommentData> commentDataList;
        /// <summary>
        /// True once the player has commented, either through the global key or through any per-row
        /// key holding 1; while true, no prompt is shown.
        /// </summary>
        public bool isComment;


        public CommentModel()
        {
            commentDataList = new List<CommentData>();
        }

        public override bool Initialize()
        {
            //监听
            Global.Messenger.AddListener<int>(DgMsgID.MSG_PLAYER_LEVEL_CHANGE, OnLevelUp);
            // Finalized removes both listeners with the same signatures, so any change here must
            // be mirrored there.
            Global.Messenger.AddListener(DgMsgID.MSG_COPY_COPYEND, OnCopyClear);

            ParseTbl();
            // Must follow ParseTbl because it writes the later flag onto the parsed rows; with an
            // empty list only the global flag is read.
            GetState();

            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<int>(DgMsgID.MSG_PLAYER_LEVEL_CHANGE, OnLevelUp);
            Global.Messenger.RemoveListener(DgMsgID.MSG_COPY_COPYEND, OnCopyClear);

            base.Finalized();
        }

        private void ParseTbl()
        {
            var table = tablemgr.Instance.g_oTblCommentTip;
            var enumerator = table.m_hTblCommentTip.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var tbl = enumerator.Current.Value;
                commentDataList.Add(new CommentData(tbl));
            }
            enumerator.Dispose();
        }

        public bool IsOpen()
        {
            // Null when no platform setting is available, which keeps the feature closed.
            var costFlag = curPlatCostFlag;
            if (costFlag == null) return false;
            return !string.IsNullOrEmpty(costFlag.appstore_review_url);
        }

        public string GetUrl()
        {
            var costFlag = curPlatCostFlag;
            // Returns an empty string rather than null when there is no platform setting.
            if (costFlag == null) return "";
            return costFlag.appstore_review_url;
        }

        public void GetState()
        {
            //是否已经评论过
            isComment = PlayerPrefs.GetInt("AppStoreCommentState") == 1;
            if (isComment) return;
            //是否稍后评论
            for (int i = 0; i < commentDataList.Count; i++)
            {
                var data = commentDataList[i];
                // The per-row key is the base key with the row id appended; 1 means commented, 2
                // means "later" as written by SetLater, and anything else means neither.
                var state = PlayerPrefs.GetInt("AppStoreCommentState" + data.id);
                // The loop does not break here, so the later flags of the remaining rows are still
                // restored.
                if (state == 1) isComment = true;
                var b = state == 2;
                data.later = b;
            }
        }

        public void OnCopyClear()
        {
            if (!IsOpen())
                return;
            if (!isComment)
            {
                // Matches the copy the player just finished; rows marked later are skipped.
                var data = GetCommentDataByCopyId(pvmModel.m_curCopyId);
                if (data != null)
                {
                    ShowCommentTip(data);
                }
            }
        }

        //升级触发
        private void OnLevelUp(int lv)
        {
            if (!IsOpen())
                return;
            if (isComment) return;
            // Example: with rows of lv 0, 10 and 20 and a new level of 25, the lv 10 row is
            // returned; if that row is marked later, the lv 20 row comes back instead.
            var data = GetCommentDataByLv(lv);
            if (data != null)
            {
                ShowCommentTip(data);
            }
        }

        public CommentData GetCommentDataByLv(int lv)
        {
            for (int i = 0; i < commentDataList.Count; i++)
            {
                var data = commentDataList[i];
                if (data.later) continue;
                // A level of 0 means the row is never triggered by levelling.
                if (data.lv == 0) continue;
                if (data.lv > lv) continue;
                return data;
            }

            return null;
        }

        public CommentData GetCommentDataByCopyId(int copyId)
        {
            for (int i = 0; i < commentDataList.Count; i++)
            {
                var data = commentDataList[i];
                if (data.later) continue;
                if (data.copyId == copyId)
                {
                    return data;
                }
            }

            return null;
        }

        public void ShowCommentTip(CommentData data)
        {
            if (data == null) return;
            if (!IsOpen()) return;
            // The UI receives the clone, so later changes to the list entry, such as SetLater, do
            // not alter a tip that is already queued.
            var dataCache = data.Clone();
            //放到一个队列里，不能同时出现多个，违规功能先处理
            Global.Messenger.Broadcast(DgMsgID.MSG_ADD_RISKWARNING_QUEUE, (UnityAction) (() =>
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.MSG_UI_OPEN, "UICommentTipCtrl", dataCache);
            }), false);
        }

        //评论过了
        public void CommentDone()
        {
            // Only the global key is written; the per-row keys keep whatever they held.
            isComment = true;
            PlayerPrefs.SetInt("AppStoreCommentState", 1);
        }

        //稍后评论
        public void SetLater(int id)
        {
            // Only the first row with this id is flagged, but the PlayerPrefs key is written even
            // when no row matches.
            for (int i = 0; i < commentDataList.Count; i++)
            {
                var data = commentDataList[i];
                if (data.id == id)
                {
                    data.later = true;
                    break;
                }
            }

            PlayerPrefs.SetInt("AppStoreCommentState" + id, 2);
        }

        private PvmModel pvmModel
        {
            get { return ModelLayer.Instance.pvmModel; }
        }

        private SystemOpenModel sysOpenModel
        {
            get { return ModelLayer.Instance.systemOpenModel; }
        }

        private AntiAddictionServices.JsonPlateformSettingData curPlatCostFlag
        {
            get { return noticeData.GetCurrentCostPlatform(); }
        }

        private NoticeData _noticeData;

        private NoticeData noticeData
        {
            // Cached on first use; a later change to ModelLayer's noticeData instance is not
            // picked up.
            get { return _noticeData ?? (_noticeData = ModelLayer.Instance.noticeData); }
        }
    }

    public class CommentData
    {
        public int id;
        public int lv;
        public int copyId;
        public string description;
        public bool later;

        public CommentData()
        {
        }

        public CommentData(StrucCTblCommentTip tbl)
        {
            this.id = tbl.m_nID;
            this.lv = tbl.m_nOpenLv;
            this.copyId = tbl.m_nCopyID;
            this.description = tbl.m_strDescription;
        }

        public CommentData Clone()
        {
            var data = new CommentData();
            data.id = id;
            data.lv = lv;
            data.copyId = copyId;
            data.description = description;
            data.later = later;
            return data;
        }
    }
}
