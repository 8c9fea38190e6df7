/*
 * Holds the battle-video data for the current player in three lists: recordings saved on disk,
 * records this player has uploaded, and all records on the platform. LoadSavedVideos rebuilds the
 * local list from one subfolder per recording. It sorts the list newest first and hands expired or
 * too-old-version entries to DeleteLocalVideoFile, which deletes their folders and revokes any
 * upload. The platform lists are filled from server record arrays whose base64 content is unpacked
 * into VideoFileDetail and wrapped by VideoHelper. InitMyPlatformVideoData and
 * RemoveMyPlatformVideoData also set or clear the uploaded flag and index on local videos with the
 * same id. Initialize subscribes to the battle-entry message that drops cached platform video
 * bytes, and Finalized removes that listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Tableload;
using GameData;
using System.IO;
using JalreRia;
using tsf4g_tdr_csharp;

namespace GameModel
{
    /// <summary>
    /// 对战视频模块数据
    /// </summary>
    public class GameVideoModule : ModelData
    {
        /// <summary>
        /// Static, so it is shared by every instance; Clear is the only shown code that writes it,
        /// resetting it to false.
        /// </summary>
        public static bool IsReqRecordPlatformUrlOK = false;

        /// <summary>
        /// 本地视频列表
        /// </summary>
        private List<IVideo> lstLocalVideos = new List<IVideo>();
        /// <summary>
        /// 自己已经上传的
        /// </summary>
        private List<IVideo> myPlatformVideos = new List<IVideo>();
        /// <summary>
        /// 平台上传列表
        /// </summary>
        private List<IVideo> allPlatformVideos = new List<IVideo>();

        /// <summary>
        /// Factory that wraps parsed records into local, own-upload or platform IVideo objects.
        /// </summary>
        private VideoHelper videoHelper = new VideoHelper();
        /// <summary>
        /// Scratch list reused by DeleteLocalVideoFile so entries are removed from lstLocalVideos
        /// after the scan rather than during it; it is empty between calls.
        /// </summary>
        private List<IVideo> videoListToRemove = new List<IVideo>();

        /// <summary>
        /// 本地对战视频列表
        /// </summary>
        public List<IVideo> LocalVideos
        {
            // Returns the live list, not a copy, so callers see and can change the module's state;
            // the same holds for the two properties below.
            get { return lstLocalVideos; }
        }

        public List<IVideo> MyPlatformVideos
        {
            get { return myPlatformVideos; }
        }

        public List<IVideo> AllPlatformVideos
        {
            get { return allPlatformVideos; }
        }

        public override bool Initialize()
        {
            // Must be paired with Finalized, which removes this same listener.
            Global.Messenger.AddListener(DgMsgID.CLIENT_MSG_ENTER_BATTLE_INITED_FINISH, OnEnterBattle);
            return true;
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.CLIENT_MSG_ENTER_BATTLE_INITED_FINISH, OnEnterBattle);
        }

        /// <summary>
        /// 加载本地所有视频数据
        /// </summary>
        public void LoadSavedVideos()
        {
            // Clearing first makes this a full reload: the list ends up holding only what is found
            // on disk now.
            lstLocalVideos.Clear();
            string _path = "";
            // Recordings are stored per player: the persistent video path, then a folder named by
            // the player id, then one subfolder per recording.
            string _fileName = ModelLayer.Instance.playerModel.m_nPlayerID.ToString();
            _path = Path.Combine(VideoConfig.LocalVideoPersistentDataPath, _fileName);

            if (string.IsNullOrEmpty(_path))
            {
                Debug.LogError("load saved video file path not exist:" + _path);
                return;
            }

            // A missing folder just means no recordings yet, so the list stays empty and no error
            // is logged.
            if (Directory.Exists(_path) == false)
                return;

            var path = Directory.GetDirectories(_path);
            if (path == null)
            {
                Debug.LogError(string.Format("load saved videos error the path{0} not exsit", VideoConfig.LocalVideoPersistentDataPath));
                return;
            }

            // Each subfolder is one recording; LoadSavedVideo skips any folder that lacks either
            // required file.
            for (int i = 0; i < path.Length; i++)
            {
                string iter = path[i];
                LoadSavedVideo(iter);
            }
            // The negated comparison sorts by Ticks descending, newest recording first, replacing
            // the insertion order LoadSavedVideo produced.
            lstLocalVideos.Sort((v1, v2) =>
            {
                return -v1.Ticks.CompareTo(v2.Ticks);
            });
            // Ids are collected first and deleted afterwards, because DeleteLocalVideoFile removes
            // entries from the list this loop scans.
            List<long> ids = new List<long>();
            for (int i = 0; i < lstLocalVideos.Count; i++)
            {
                // Expired means at least MaxVideoStoreTimeLimit whole days old; see
                // LocalVideo.IsExpired.
                if (lstLocalVideos[i].IsExpired)
                {
                    ids.Add(lstLocalVideos[i].Id);
                }
                else
                {
                    var videoMinVersion = GameData.DataLayer.Instance.miscData.VideoPlayBackMinimumVersionRequired;
                    // A recording whose VersionId compares lower than the configured minimum
                    // playback version is discarded as well.
                    if (videoMinVersion.CompareTo(lstLocalVideos[i].VersionId) > 0)
                    {
                        ids.Add(lstLocalVideos[i].Id);
                    }
                }
            }
            // Deletes the folders on disk, revokes any uploaded copy on the server, and drops the
            // entries from the list.
            DeleteLocalVideoFile(ids);//删除过期的文件
        }

        /// <summary>
        /// 加載單個視頻數據
        /// </summary>
        /// <param name="fileDir"></param>
        public void LoadSavedVideo(string fileDir)
        {
            // Any IO or unpack exception is logged and the whole folder is skipped, so nothing is
            // added for it.
            try
            {
                DirectoryInfo di = new DirectoryInfo(fileDir);

                FileInfo[] fileInfos = di.GetFiles();

                bool isFind_FileDetial = false;
                bool isFind_FrameBuffer = false;
                VideoFileDetail fileDetail = null;
                long ticks = 0;
                string frameFileName = "";
                string frameDir = "";

                // Both video_info.bin and frame_buffer.bin must be present; the order of files
                // inside the folder does not matter.
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    var file = fileInfos[i];
                    if (file.Name.Equals("video_info.bin"))
                    {
                        using (FileStream fsRead = new FileStream(file.FullName,
                                  FileMode.Open, FileAccess.Read))
                        {
                            using (var br = new BinaryReader(fsRead))
                            {
                                // The whole file is read in one call; the cast to int limits this
                                // to files under 2 GB.
                                byte[] fileBuffer = br.ReadBytes((int) fsRead.Length);
                                br.Close();
                                fsRead.Close();

                                fileDetail = new VideoFileDetail();
                                TdrReadBuf readBuf = new TdrReadBuf(ref fileBuffer, fileBuffer.Length);
                                // Decodes the TDR-packed VideoFileDetail; on failure the detail
                                // flag stays false, so this folder produces no video.
                                var error = fileDetail.unpack(ref readBuf);
                                if (error != TdrError.ErrorType.TDR_NO_ERROR)
                                {
                                    Debug.LogError("load video file detail unpack error: " + error.ToString());
                                    // continue leaves both using blocks, disposing the stream, and
                                    // moves on to the next file.
                                    continue;
                                }

                                // The raw packed bytes are kept so that Upload can send them
                                // base64-encoded as the record's content field.
                                fileDetail.fileData = fileBuffer;
                                isFind_FileDetial = true;
                            }
                        }
                    }

                    if (file.Name.Equals("frame_buffer.bin"))
                    {
                        // The frame file's creation time becomes the video's Ticks, used for
                        // sorting, expiry and the display time.
                        ticks = file.CreationTime.Ticks;
                        frameFileName = file.Name;
                        frameDir = file.DirectoryName;
                        isFind_FrameBuffer = true;
                    }
                }

                if (isFind_FrameBuffer && isFind_FileDetial)
                {
                    // The id comes from the packed detail's fileId, which is how server records
                    // are later matched back to this local video.
                    IVideo video = videoHelper.CreateLocalVideo(fileDetail.fileId, frameDir, frameFileName, ticks,
                        fileDetail);
                    lstLocalVideos.Insert(0, video);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// 删除本地视频文件
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteLocalVideoFile(List<long> ids)
        {
            // The first pass only collects matches; removing inside this loop would shift the
            // indexes and skip the entry after each removal.
            for (int i = 0; i < lstLocalVideos.Count; i++)
            {
                if (ids.Contains(lstLocalVideos[i].Id))
                {
                    videoListToRemove.Add(lstLocalVideos[i]);
                }
            }
            
            for (int i = 0; i < videoListToRemove.Count; i++)
            {
                // Delete removes the recording folder; for an uploaded recording, Revoke also asks
                // the server to drop it using the video's Index.
                videoListToRemove[i].Delete();
                if (videoListToRemove[i].IsUpload)
                    videoListToRemove[i].Revoke();
                lstLocalVideos.Remove(videoListToRemove[i]);
            }
            videoListToRemove.Clear();
        }

        /// <summary>
        /// 更新本地视频状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isUpload"></param>
        /// <param name="index"></param>
        public void UpdateLocalVideoStatus(long id, bool isUpload, int index = 0)
        {
            // There is no break, so every entry with this id is updated. Passing isUpload false
            // without an index resets Index to the default 0.
            for (int i = 0; i < lstLocalVideos.Count; i++)
            {
                if (lstLocalVideos[i].Id == id)
                {
                    lstLocalVideos[i].IsUpload = isUpload;
                    lstLocalVideos[i].Index = index;
                }
            }
        }

        /// <summary>
        /// 初始化平台上传列表
        /// </summary>
        /// <param name="record_info"></param>
        public void InitAllPlatformVideoData(AllVideoRecordInfo record_info)
        {
            // The list is cleared before the null checks, so a null reply leaves it empty rather
            // than stale.
            allPlatformVideos.Clear();
            if (record_info == null)
                return;
            if (record_info.records == null)
                return;

            for (int i = 0; i < record_info.records.Length; i++)
            {
                // Records without a url are skipped, and so are records with empty content, which
                // fall into the empty branch below.
                if (string.IsNullOrEmpty(record_info.records[i].url))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(record_info.records[i].content))
                {
                }
                else
                {
                    // Invalid base64, or a non-numeric id, send_time or record_index, throws out
                    // of this method and leaves the list holding only the records before it.
                    byte[] buffer = Convert.FromBase64String(record_info.records[i].content);
                    VideoFileDetail fileDetail = new VideoFileDetail();
                    TdrReadBuf readBuf = new TdrReadBuf(ref buffer, buffer.Length);
                    var error = fileDetail.unpack(ref readBuf);
                    if (error != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Debug.LogError("load video file detail unpack error: " + error.ToString());
                        continue;
                    }

                    fileDetail.fileData = buffer;

                    // The platform id is parsed from the record itself, while the own-upload lists
                    // use the packed fileId instead.
                    IVideo video = videoHelper.CreateAllPlatformVideo(long.Parse(record_info.records[i].id),
                        record_info.records[i].url, record_info.records[i].title,
                        long.Parse(record_info.records[i].send_time), fileDetail,
                        int.Parse(record_info.records[i].record_index));
                    allPlatformVideos.Add(video);
                }
            }
        }

        /// <summary>
        /// 删除已上传视频
        /// </summary>
        /// <param name="id"></param>
        public void RemoveMyPlatformVideoData(long id)
        {
            // With nothing tracked, no record can be matched, so every local video is marked not
            // uploaded whatever the id.
            if (myPlatformVideos.Count == 0)
            {
                for (int i = 0; i < lstLocalVideos.Count; i++)
                {
                    lstLocalVideos[i].IsUpload = false;
                }
            }
            else
            {
                for (int i = 0; i < myPlatformVideos.Count; i++)
                {
                    if (myPlatformVideos[i].Id == id)
                    {
                        // Clears the uploaded flag and resets Index on the local video with the
                        // same id before the record is dropped.
                        UpdateLocalVideoStatus(myPlatformVideos[i].Id, false);
                        myPlatformVideos.Remove(myPlatformVideos[i]);
                        // break is required because the list was just modified under the loop
                        // index.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 上传视频成功插入已上传列表
        /// </summary>
        /// <param name="records"></param>
        public void InsertMyPlatformVideoData(UploadFile_Records[] records)
        {
            // Appends without clearing, adding the records of a successful upload to the existing
            // list; the uploading LocalVideo sets its own flag and index.
            if (records == null)
                return;
            for (int i = 0; i < records.Length; i++)
            {
                if (string.IsNullOrEmpty(records[i].url))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(records[i].content))
                {
                }
                else
                {
                    byte[] buffer = Convert.FromBase64String(records[i].content);
                    VideoFileDetail fileDetail = new VideoFileDetail();
                    TdrReadBuf readBuf = new TdrReadBuf(ref buffer, buffer.Length);
                    var error = fileDetail.unpack(ref readBuf);
                    if (error != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Debug.LogError("load video file detail unpack error: " + error.ToString());
                        continue;
                    }

                    fileDetail.fileData = buffer;

                    IVideo video = videoHelper.CreateMyPlatformVideo(fileDetail.fileId, records[i].url,
                        records[i].title, long.Parse(records[i].send_time), fileDetail, records[i].index);
                    myPlatformVideos.Add(video);
                }
            }
        }

        /// <summary>
        /// 初始化自己上传的列表
        /// </summary>
        /// <param name="records"></param>
        public void InitMyPlatformVideoData(MyVideoRecords[] records)
        {
            if (records == null)
                return;

            // Unlike InitAllPlatformVideoData, a null array returns before this clear, so the
            // previous list is kept.
            myPlatformVideos.Clear();
            for (int i = 0; i < records.Length; i++)
            {
                if (string.IsNullOrEmpty(records[i].url))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(records[i].content))
                {
                }
                else
                {
                    byte[] buffer = Convert.FromBase64String(records[i].content);
                    VideoFileDetail fileDetail = new VideoFileDetail();
                    TdrReadBuf readBuf = new TdrReadBuf(ref buffer, buffer.Length);
                    var error = fileDetail.unpack(ref readBuf);
                    if (error != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Debug.LogError("load video file detail unpack error: " + error.ToString());
                        continue;
                    }

                    fileDetail.fileData = buffer;

                    IVideo video = videoHelper.CreateMyPlatformVideo(fileDetail.fileId, records[i].url,
                        records[i].title, long.Parse(records[i].send_time), fileDetail, records[i].index);
                    myPlatformVideos.Add(video);
                    // Links the server record to the local recording with the same fileId, marking
                    // it uploaded and storing the server index that Revoke and the platform
                    // listing request use.
                    UpdateLocalVideoStatus(video.Id, true, video.Index);
                }
            }
        }

        /// <summary>
        /// Runs when battle initialisation finishes and drops the downloaded bytes of every
        /// platform video, so the next playback downloads them again.
        /// </summary>
        void OnEnterBattle()
        {
            if (allPlatformVideos.Count > 0)
            {
                for (int i = 0; i < allPlatformVideos.Count; i++)
                {
                    allPlatformVideos[i].ClearVideoCache();
                }
            }
        }

        public override void Clear()
        {
            base.Clear();
            // Resets the shared static flag to false.
            IsReqRecordPlatformUrlOK = false;
        }
    }
}
