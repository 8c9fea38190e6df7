/*
 * Represents a record hosted on the platform, whose Path is a download URL rather than a folder.
 * On first use, playback downloads the file with a WWW coroutine, caches the bytes and decodes
 * them the same way as a local recording. Delete and Upload do nothing. Revoke asks the server to
 * remove the record by Index and, on success, updates GameVideoModule.
 */
using System;
using System.Collections;
using GameData;
using JalreRia;
using GameData.VideoInfo;
using UnityEngine;

namespace GameModel
{
    public class PlatformVideo : IVideo
    {
        private long id;

        public long Id
        {
            set => id = value;
            get => id;
        }

        public string VersionId { get; private set; }
        /// <summary>
        /// Holds the download URL passed to OnInit, not a folder path.
        /// </summary>
        public string Path { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public long Ticks { get; private set; }

        public int Status { get; private set; }

        public bool IsUpload { get; set; }

        /// <summary>
        /// It is never assigned in this class, so it always reads false.
        /// </summary>
        public bool IsExpired { get; private set; }

        public string UploadTag { get; private set; }

        public int Index { get; set; }

        public VideoFileDetail BattleInfo { get; private set; }
        /// <summary>
        /// Downloaded bytes, set by LoadBytesCallBack and dropped by ClearVideoCache, which
        /// GameVideoModule calls on battle entry.
        /// </summary>
        private byte[] buffers;
        public RevokeVideoCallback OnRevokeVideoCallback;

        /// <summary>
        /// tag fills UploadTag; Name and VersionId are not set here and stay null.
        /// </summary>
        public void OnInit(long Id, string path, string tag, long time, VideoFileDetail info, int fileIndex)
        {
            this.Id = Id;
            Path = path;
            Ticks = time;
            UploadTag = tag;
            BattleInfo = info;
            Index = fileIndex;
        }

        public void PlayBack()
        {
            if (buffers != null)
            {
                PlayBack(buffers);
            }
            else
            {
                // The download result goes to this object's LoadBytesCallBack, which caches and
                // plays it.
                LoadBytes(Path, new LoadBytesCallBack(LoadBytesCallBack));
            }
        }

        /// <summary>
        /// 播放回放 
        /// </summary>
        /// <param name="bytes"></param>
        public void PlayBack(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return;
            try
            {
                LSBattleSeedData _bsd;
                System.Collections.Generic.Queue<cs_relay.CSFrame> _frames;
                RankingMatchSettlementData _rmcsd;

                var isSucces = VideoManager.Instance.ReadVideo(bytes, out _bsd, out _frames, out _rmcsd);
                if (isSucces)
                {
                    WorldManager.Instance().m_stateGameMain.GotoSubState((int) STATE_GAME_MAIN.PLAY_BACK,
                        new object[] {_bsd, _frames, _rmcsd, this});
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                string strErrorTips = string.Empty;
                // Error handling follows the same tip path as LocalVideo.PlayBack.
                var errorConfig = tablemgr.Instance.g_oTblError.Get(4609);
                if (errorConfig == null)
                    strErrorTips = PromptData.GetPrompt("NotConfigErrorCode") + 4609.ToString();
                else
                {
                    strErrorTips = DataLayer.Instance.languageData.AppendString(errorConfig.m_strDescribe);
                }

                Global.Messenger.Broadcast<string, object>(DgMsgID.CLIENT_MSG_UI_SHOW_TIPS, "UGUI_Prompt_TipsCtrl", strErrorTips);
            }
        }

        /// <summary>
        /// 读取视频文件回调
        /// </summary>
        /// <param name="bytes"></param>
        void LoadBytesCallBack(byte[] bytes)
        {
            if (bytes != null)
            {
                // Caching before playback lets later PlayBack calls skip the download.
                buffers = bytes;
                PlayBack(bytes);
            }
        }

        /// <summary>
        /// 读取视频文件
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <param name="loadBytesCallback"></param>
        public void LoadBytes(string fileUrl, LoadBytesCallBack loadBytesCallback)
        {
            if (loadBytesCallback == null)
            {
                Debug.LogError("not allow null callback");
                return;
            }

            if (buffers != null)
            {
                loadBytesCallback(buffers);
                return;
            }

            // On a cache miss the loadBytesCallback argument is not used; the coroutine hands the
            // bytes to LoadBytesCallBack instead.
            var param = new ProtoParam();
            param.strUrl = fileUrl;
            WorldManager.manHttp.pretocol.StartCor(UploadVideo(param));
        }

        /// <summary>
        /// Performs a GET on param.strUrl with no timeout, looping each frame until the request is
        /// done or fails. Errors are only logged, so nothing plays and no callback runs.
        /// </summary>
        public IEnumerator UploadVideo(ProtoParam param)
        {
            using (WWW www = new WWW(param.strUrl))
            {
                while (!www.isDone && www.error == null)
                {
                    yield return null;
                }

                if (www.error != null)
                {
                    Debug.LogError(string.Format("www path:{0} error:{1}", www.url, www.error));
                }
                else
                {
                    try
                    {
                        LoadBytesCallBack(www.bytes);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        Debug.LogError(e.StackTrace);
                    }
                }

                yield return null;
            }
        }

        private void OnLoadVideoFile(byte[] bytes)
        {
            if (bytes != null)
            {
                LoadBytesCallBack(bytes);
            }
        }

        /// <summary>
        /// Platform records have no local files, so Delete and Upload are empty.
        /// </summary>
        public void Delete()
        {
        }

        public void Upload()
        {
        }

        /// <summary>
        /// 清理视频
        /// </summary>
        public void ClearVideoCache()
        {
            buffers = null;
        }

        /// <summary>
        /// 撤销上传视频
        /// </summary>
        public void Revoke()
        {
            ProtoParam param = new ProtoParam();
            param.callfunc = OnRevokeCallBack;
            // Uses the Index given to OnInit to identify the record on the server.
            param.strUrl = string.Format(VideoConfig.URL_RemoveRecord,
                ModelLayer.Instance.playerModel.m_nPlayerID.ToString(), Index);
            WorldManager.manHttp.Get(param, false);
        }

        /// <summary>
        /// 撤销视频上传回调
        /// </summary>
        /// <param name="json_data"></param>
        private void OnRevokeCallBack(object json_data)
        {
            RevokePost post = LitJson.JsonMapper.ToObject<RevokePost>(json_data.ToString());
            if (post.result.error_code == 0)
            {
                // Removes the matching record from the module's own-upload list and clears the
                // uploaded flag of the local video with the same id.
                ModelLayer.Instance.gameVideoModule.RemoveMyPlatformVideoData(Id);
            }

            OnRevokeVideoCallback?.Invoke(post.result.error_code);
        }
    }
}
