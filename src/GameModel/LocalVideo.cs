/*
 * Represents one recording saved on disk, holding its packed detail and an in-memory copy of the
 * frame file. Playback reads the frame file once into a cache, decodes it with
 * VideoManager.ReadVideo and switches the main game state to playback. Uploading is a chain of
 * asynchronous steps. Upload asks the server whether the player may upload. CanUploadCallBack
 * loads the bytes and posts a form, and the UploadVideo coroutine waits with a timeout.
 * OnUploadVideo then records the server index, adds the record to GameVideoModule and requests the
 * platform listing. Revoke uses that index to remove the upload, and results reach listeners
 * through OnUploadVideoCallback and OnRevokeVideoCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameData;
using LitJson;
using JalreRia;
using GameData.VideoInfo;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// 本地视频对象
    /// </summary>
    public class LocalVideo : IVideo
    {
        /// <summary>
        /// Taken from the packed detail's fileId; GameVideoModule matches server records and
        /// revokes by this value.
        /// </summary>
        public long Id { get; private set; }
        public string VersionId { get; private set; }

        public string Path { get; private set; }

        public string Name { get; private set; }
        /// <summary>
        /// 创建文件的创建时间
        /// </summary>
        public long Ticks { get; private set; }
        /// <summary>
        /// Holds a VideoUploadType value as an int; while it is Uploading, Upload does nothing
        /// until the UploadVideo coroutine sets it back to Normal.
        /// </summary>
        public int Status { get; private set; }
        /// <summary>
        /// Set by OnUploadVideo and by GameVideoModule when server records match or are removed;
        /// Upload returns at once while it is true.
        /// </summary>
        public bool IsUpload { get; set; }
        public bool IsToDelete { get; private set; }

        /// <summary>
        /// Receives the server error code from OnRevokeCallBack, where 0 means success.
        /// </summary>
        public RevokeVideoCallback OnRevokeVideoCallback;
        /// <summary>
        /// Receives the server error code, or EM_UPLOAD_RESPONSE_FAILED after a network error, a
        /// timeout or an exception while handling the reply.
        /// </summary>
        public UploadVideoCallback OnUploadVideoCallback;

        private bool isExpired = false;

        /// <summary>
        /// 视频是否已过期
        /// </summary>
        public bool IsExpired
        {
            get
            {
                // The value is recomputed on every read from the current clock and config,
                // comparing whole days: with a limit of 7, a file made 7 days 3 hours ago has Days
                // 7 and is expired, while one made 6 days 23 hours ago is not.
                int maxStoreDay = DataLayer.Instance.miscData.MaxVideoStoreTimeLimit;
                TimeSpan timeSpan = DateTime.Now.Subtract(new DateTime(Ticks));
                isExpired = timeSpan.Days >= maxStoreDay;
                return isExpired;
            }
        }

        public string Time { get; private set; }

        /// <summary>
        /// 保留信息
        /// </summary>
        public VideoFileDetail BattleInfo { get; private set; }
        /// <summary>
        /// Cached frame-file bytes, filled by LoadBytes and shared by playback and upload until
        /// ClearVideoCache.
        /// </summary>
        private byte[] buffers;

        /// <summary>
        /// 上传进度
        /// </summary>
        public float UploadProgress { get; private set; }

        /// <summary>
        /// 上传标签
        /// </summary>
        public string VideoTag { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// time is in DateTime ticks and also yields Time, the local display string.
        /// </summary>
        public void OnInit(long Id, string path, string fileName, long time, VideoFileDetail info)
        {
            this.Id = Id;
            Path = path;
            Ticks = time;
            Name = fileName;
            BattleInfo = info;
            VersionId = info.versionId;
            Time = new DateTime(time).ToString("yyyy/MM/dd HH:mm:ss");
            VideoTag = "";
        }

        public void PlayBack()
        {
            // Cached bytes play at once; otherwise the file at Path/Name is read and played
            // through LoadBytesCallBack.
            if (buffers != null)
            {
                PlayBack(buffers);
            }
            else
            {
                LoadBytes(System.IO.Path.Combine(Path, Name), new LoadBytesCallBack(LoadBytesCallBack));
            }
        }

        /// <summary>
        /// 读取视频文件回调
        /// </summary>
        /// <param name="bytes"></param>
        void LoadBytesCallBack(byte[] bytes)
        {
            // Null means the read failed and was already logged, so nothing plays.
            if (bytes != null)
            {
                PlayBack(bytes);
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
                Queue<cs_relay.CSFrame> _frames;
                RankingMatchSettlementData _rmcsd;

                // ReadVideo splits the file into battle seed, relay frames and settlement data;
                // when it returns false, nothing happens and no tip is shown.
                var isSucces = VideoManager.Instance.ReadVideo(bytes, out _bsd, out _frames, out _rmcsd);
                if (isSucces)
                {
                    // The playback sub-state receives the decoded data and this video object.
                    WorldManager.Instance().m_stateGameMain.GotoSubState((int) STATE_GAME_MAIN.PLAY_BACK,
                        new object[] {_bsd, _frames, _rmcsd, this});
                }
            }
            catch (Exception e)
            {
                // Any exception while decoding or switching state is logged and shown as the text
                // of error 4609 from the error table, or as the not-configured prompt followed by
                // the code when that row is missing.
                Debug.LogError(e.ToString());
                string strErrorTips = string.Empty;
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
        /// 读取视频文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="loadBytesCallback"></param>
        public void LoadBytes(string filePath, LoadBytesCallBack loadBytesCallback)
        {
            if (loadBytesCallback == null)
            {
                Debug.LogError("not allow null callback");
                return;
            }

            // A cached buffer is handed back even if filePath names a different file.
            if (buffers != null)
            {
                loadBytesCallback(buffers);
                return;
            }

            try
            {
                // Returning here still runs the finally block, so the callback receives null.
                if (string.IsNullOrEmpty(Path))
                    return;
                using (FileStream fsRead = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (var br = new BinaryReader(fsRead))
                    {
                        var bytes = br.ReadBytes((int) fsRead.Length);
                        br.Close();
                        fsRead.Close();
                        // The bytes are stored only after a complete read, so a failure never
                        // leaves a partial cache.
                        buffers = bytes;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                buffers = null;
            }
            finally
            {
                // Because this is in finally, the callback runs on every path past the null check:
                // with the bytes on success and with null on error.
                loadBytesCallback(buffers);
            }
        }

        public void Delete()
        {
            // Removes the whole recording folder with both files; GameVideoModule drops the list
            // entry itself.
            FileTools.DeleteFilesWithFolder(Path);
        }

        /// <summary>
        /// 上传视频
        /// </summary>
        public void Upload()
        {
            // Does nothing when the video is already uploaded or an upload is in progress;
            // otherwise it first asks the server whether the player may upload.
            if(IsUpload)
                return;
            
            if (Status == (int) VideoUploadType.VideoUploadType_Uploading)
                return;

            ReqCanUpload();
        }

        /// <summary>
        /// 上传视频
        /// </summary>
        /// <param name="bytes"></param>
        private void Upload(byte[] bytes)
        {
            // Builds a multipart form holding the player and tag metadata, the packed
            // VideoFileDetail as base64 content, and the frame file as record_file.bin.
            WWWForm form = new WWWForm();
            form.AddField("player_id", ModelLayer.Instance.playerModel.m_nPlayerID.ToString());
            form.AddField("title", VideoTag);
            form.AddField("version", VersionId);
            form.AddField("content", Convert.ToBase64String(BattleInfo.fileData));
            form.AddBinaryData("record_file", bytes, "record_file.bin");
            ProtoParam param = new ProtoParam();
            param.form = form;
            param.strUrl = VideoConfig.URL_UpdaloadRecord;
            param.callfunc = OnUploadVideo;
            // The request runs as a coroutine on the HTTP manager's protocol object, so this
            // method returns immediately.
            WorldManager.manHttp.pretocol.StartCor(UploadVideo(param));
        }
        
        /// <summary>
        /// 上传视频
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private IEnumerator UploadVideo(ProtoParam param)
        {
            // With nothing to send, the coroutine ends without invoking any callback.
            if (param == null || param.form == null || param.form.data == null)
            {
                yield return null;
                yield break;
            }

            byte[] data = param.form.data;
            Dictionary<string, string> headers = param.form.headers;
            using (var www = new WWW(param.strUrl, data, headers))
            {
                // The timeout adds up scaled frame time; at 60 fps it allows about 600 frames.
                float timeout = 10f; // seconds
                float duration = 0;
                while (!www.isDone && duration < timeout && www.error == null)
                {
                    duration += UnityEngine.Time.deltaTime;
                    // UploadProgress changes only while this loop runs, so it may stay below 1
                    // when the request ends.
                    UploadProgress = www.uploadProgress;
                    yield return null;
                }

                if (www.error != null)
                {
                    Debug.LogError(string.Format("www path:{0} error:{1}", www.url, www.error));
                    OnUploadVideoCallback?.Invoke((int) EM_UPLOAD_ERROR_CODE.EM_UPLOAD_RESPONSE_FAILED);
                }
                else
                {
                    // A timed-out request is reported the same way as a network error.
                    if (duration >= timeout)
                    {
                        OnUploadVideoCallback?.Invoke((int) EM_UPLOAD_ERROR_CODE.EM_UPLOAD_RESPONSE_FAILED);
                    }
                    else
                    {
                        try
                        {
                            // An empty response body calls neither OnUploadVideo nor the upload
                            // callback.
                            if (!string.IsNullOrEmpty(www.text))
                            {
                                param.callfunc(www.text);
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Exception MSG : " + e.Message);
                            Debug.LogError("Exception StackTrace : " + e.StackTrace);

                            // Exceptions thrown by OnUploadVideo, such as JSON parse errors, end
                            // up here and are reported as an upload failure.
                            OnUploadVideoCallback?.Invoke((int) EM_UPLOAD_ERROR_CODE.EM_UPLOAD_RESPONSE_FAILED);
                        }
                        finally
                        {
                            Status = (int) VideoUploadType.VideoUploadType_Normal;
                        }
                    }
                }
                // Status returns to Normal on every path that reaches this point, which allows
                // another Upload.
                Status = (int) VideoUploadType.VideoUploadType_Normal;
            }

            yield return null;
        }
        
        /// <summary>
        /// 读取视频文件数据
        /// </summary>
        /// <param name="bytes"></param>
        void UploadLoadBytesCallBack(byte[] bytes)
        {
            Upload(bytes);
        }

        /// <summary>
        /// 上传文件回调
        /// </summary>
        /// <param name="json_data"></param>
        private void OnUploadVideo(object json_data)
        {
            // error_code 0 means success; only then is the video marked uploaded and the server
            // record stored.
            UploadFilePost post = JsonMapper.ToObject<UploadFilePost>(json_data.ToString());
            if (post.result.error_code == 0)
            {
                if (post.result.record_info.records.Length != 0)
                {
                    // The first record's index identifies the upload on the server and is used
                    // next by UpdateloadPlatform and later by Revoke.
                    Index = post.result.record_info.records[0].index;
                }

                IsUpload = true;

                // 插入已上传列表
                ModelLayer.Instance.gameVideoModule.InsertMyPlatformVideoData(post.result.record_info.records);
                // 更新广场列表
                UpdateloadPlatform();
                // 记录
                UITimerManager.Instance()._uploadVideoFileCDTime = post.result.record_info.cd;
            }

            // The callback gets the code on success and failure alike.
            OnUploadVideoCallback?.Invoke(post.result.error_code);
        }

        /// <summary>
        /// 更新广场列表
        /// </summary>
        private void UpdateloadPlatform()
        {
            ProtoParam param = new ProtoParam();
            param.callfunc = OnUploadPlatformVideo;
            // Requests the platform listing for this player and Index; the reply is used only on
            // error, when a tip with the code is shown.
            param.strUrl = string.Format(VideoConfig.URL_UpdaloadRecord2Platform,
                ModelLayer.Instance.playerModel.m_nPlayerID.ToString(), Index);
            WorldManager.manHttp.Get(param, false);
        }

        /// <summary>
        /// 已经上传的视频列表
        /// </summary>
        /// <param name="data"></param>
        private void OnUploadPlatformVideo(object data)
        {
            UploadPlatformPost post = JsonMapper.ToObject<UploadPlatformPost>(data.ToString());
            if (post.result.error_code == 0)
            {
            }
            else
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.CLIENT_MSG_UI_SHOW_TIPS, "UGUI_Prompt_TipsCtrl",
                    post.result.error_code);
            }
        }

        /// <summary>
        /// 撤销上传视频
        /// </summary>
        public void Revoke()
        {
            ProtoParam param = new ProtoParam();
            param.callfunc = OnRevokeCallBack;
            // Index must already be set, either by OnUploadVideo or by
            // GameVideoModule.InitMyPlatformVideoData; otherwise the default 0 is sent.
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
            RevokePost post = JsonMapper.ToObject<RevokePost>(json_data.ToString());
            if (post.result.error_code == 0)
            {
                // GameVideoModule then clears this video's IsUpload and Index through
                // UpdateLocalVideoStatus.
                ModelLayer.Instance.gameVideoModule.RemoveMyPlatformVideoData(Id);
            }

            OnRevokeVideoCallback?.Invoke(post.result.error_code);
        }

        /// <summary>
        /// First step of the upload chain; CanUploadCallBack continues it when the reply arrives.
        /// </summary>
        private void ReqCanUpload()
        {
            WWWForm form = new WWWForm();
            ProtoParam param = new ProtoParam();
            param.form = form;
            param.strUrl = string.Format(VideoConfig.URL_CanUpload,
                ModelLayer.Instance.playerModel.m_nPlayerID.ToString());
            param.callfunc = CanUploadCallBack;
            WorldManager.manHttp.Get(param, false);
        }

        private void CanUploadCallBack(object data)
        {
            CanUploadPost post = JsonMapper.ToObject<CanUploadPost>(data.ToString());
            if (post.result.error_code == 0)
            {
                // Only the value 1 continues. Status becomes Uploading before the bytes are read,
                // so Upload calls from here on are ignored.
                if (post.result.can_upload == 1) //可以上传
                {
                    Status = (int) VideoUploadType.VideoUploadType_Uploading;
                    
                    if (buffers != null)
                    {
                        Upload(buffers);
                    }
                    else
                    {
                        // Reads and caches the frame file, then continues in
                        // UploadLoadBytesCallBack.
                        LoadBytes(System.IO.Path.Combine(Path, Name), new LoadBytesCallBack(UploadLoadBytesCallBack));
                    }
                }
                else
                {
                    // On refusal, Status goes back to Normal without any tip or callback.
                    Status = (int) VideoUploadType.VideoUploadType_Normal;
                }
            }
            else
            {
                Status = (int) VideoUploadType.VideoUploadType_Normal;
                Global.Messenger.Broadcast<string, object>(DgMsgID.CLIENT_MSG_UI_SHOW_TIPS, "UGUI_Prompt_TipsCtrl",
                    post.result.error_code);
            }
        }

        /// <summary>
        /// 清理视频
        /// </summary>
        public void ClearVideoCache()
        {
            // The next playback or upload reads the file from disk again.
            buffers = null;
        }
    }
}
