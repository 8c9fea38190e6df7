/*
 * Drives the startup phase. On begin it creates and initialises the FileSystem, and the
 * MSG_FILESYSTEM_OK listener only sets a flag. OnUpdate consumes that flag once: it unloads unused
 * assets, initialises the world, posts the location request and broadcasts the loading-environment
 * and init-finished messages. DoSkip then polls on each update until the UI has loaded. At that
 * point it either opens a voice-region window or asks for the login state, depending on the
 * configured nation. OnGetFineLocation copies country and province fields from the HTTP reply into
 * the shared geolocation object.
 */
using System;
using System.Collections;
using GameModel;
using UnityEngine;

namespace JalreRia
{
    public class GameState_Update : GameState
    {
        private bool m_bPreloadComplete = true;  //第一批资源加载完成
        /// <summary>
        /// Set true once the file system is ready; DoSkip clears it when the UI has loaded, so the
        /// login step fires once.
        /// </summary>
        public bool m_bFileSystemInit = false;  //初始化后加载资源
        /// <summary>
        /// Set by the event handler and consumed by OnUpdate, which keeps the follow-up work on the
        /// update loop.
        /// </summary>
        public bool m_bFileSystemOK = false;
        bool m_bWait = false;
        float m_fWaitTime = 1f;

        public GameState_Update(int stateid, State parent) : base(stateid, parent)
        {
        }

        /// <summary>
        /// Listeners are added at init, not at begin, and are removed in OnStateDestroy. This
        /// override does not call the base.
        /// </summary>
        protected override void OnStateInit()
        {
            Global.Messenger.AddListener(DgMsgID.MSG_EVENT_PRELOAD_UI_FINISH, OnPreLoadUIFinish);
            Global.Messenger.AddListener(DgMsgID.MSG_FILESYSTEM_OK, OnFileSystemOK);
        }

        /// <summary>
        /// OnPreLoadUIFinish may already have removed its own listener before this runs.
        /// </summary>
        protected override void OnStateDestroy()
        {
            base.OnStateDestroy();
            Global.Messenger.RemoveListener(DgMsgID.MSG_EVENT_PRELOAD_UI_FINISH, OnPreLoadUIFinish);
            Global.Messenger.RemoveListener(DgMsgID.MSG_FILESYSTEM_OK, OnFileSystemOK);
        }

        /// <summary>
        /// The parameter is ignored; the readiness signal arrives later through MSG_FILESYSTEM_OK.
        /// </summary>
        protected override void OnStateBegin(object[] parameter)
        {
            BuryPointManager.Instance().Step("Load_FileSystemInit", null);
            FileSystem.CreateInstance();
            // 文件系统初始化
            FileSystem.Instance().Initialization(null);
        }

        protected override void OnStateEnd()
        {
            Global.Messenger.Broadcast(DgMsgID.MSG_CLOSE_UPDATEWINDOW);
         }

        /// <summary>
        /// 资源等检查
        /// </summary>
        protected override void OnUpdate()
        {
            // DoSkip runs before the flag check, so it can act on m_bFileSystemInit no earlier
            // than the update after the flag is set.
            DoSkip();

            if (m_bFileSystemOK)
            {
                // The flag is cleared first so this block runs once per MSG_FILESYSTEM_OK.
                m_bFileSystemOK = false;
                m_bFileSystemInit = true;
                BuryPointManager.Instance().Step("Load_Finish", null);
                // The returned async operation is not awaited; initialisation continues in the
                // same frame.
                Resources.UnloadUnusedAssets();
                // 游戏初始化
                WorldManager.Instance().InitGame();
                GetFineLocation();                
                Global.Messenger.Broadcast(DgMsgID.MSG_CHANGEUSEENVIR, GameData.eUseEnvir.Loading);
                Global.Messenger.Broadcast(DgMsgID.MSG_FILESYSTMEINIT_FINISH);
            }
        }

        /// <summary>
        /// 快速过更新
        /// </summary>
        void DoSkip()
        {
            if (m_bFileSystemInit)  // 必要资源加载完成
            {
                // Polled on each update until LoadUIOK reports true; until then nothing changes.
                if (UISystem.LoadUIOK())
                {
                    m_bFileSystemInit = false;

                    m_bPreloadComplete = false;
					if (GameConfig.nation == eNation.Tencent)
					{
						Global.Messenger.Broadcast<string>(DgMsgID.MSG_CREATE_WINDOW, "ChangeVoiceRegionCtrl");
					}
					else
					{										
						// Asks the world manager to deliver MSG_GOTO_LOGIN to the state machine
						// instead of switching state directly.
						WorldManager.Instance().ProMsgToState((int)msg.MSG_GOTO_LOGIN);
                    }
                        
                    
                }
            }
        }


        /// <summary>
        /// 使用precise定位ip地址被高德封了导致复活点错误和前5名出现国外玩家，所以不使用该接口解极速版有这样的问题。
        /// </summary>
        public void GetFineLocation()
        {
            // Longitude and latitude are added only when the geolocation component exists;
            // otherwise an empty form is posted. The reply goes to OnGetFineLocation.
            var pp = new ProtoParam();
            pp.form = new WWWForm();
            UnityCompManager ucm = WorldManager.Instance().unityCompManager;
            if (ucm != null && ucm.geoLocation != null)
            {
                pp.form.AddField("lng", ucm.geoLocation.location.Longitude.ToString());
                pp.form.AddField("lat", ucm.geoLocation.location.Latitude.ToString());
            }

            pp.callfunc = OnGetFineLocation;
            //no need to encode the URL
            string strhttp = string.Empty;
            if (GameConfig.bUseHttps)
            {
                strhttp = "https://";
            }
            else
            {
                strhttp = "http://";
            }
            // The URL is the scheme picked from bUseHttps, then the configured gapi host, then a
            // fixed query selecting the list method.
            pp.strUrl = string.Format("{0}{1}/?method=game.api.getlist", strhttp,GameConfig.platformUrlData.gapiURL);
            WorldManager.manHttp.Post(pp, false, (int)eHttpType.HTTP_TYPE_GETGEOLOCATION_DATA);
        }

        /// <summary>
        /// 获取定位信息回调
        /// </summary>
        void OnGetFineLocation(object data)
        {
            // A field is written only when its key exists and holds a string. Any exception while
            // parsing or indexing is logged, and the fields not yet reached keep their old values.
            try
            {
                UnityCompManager ucm = WorldManager.Instance().unityCompManager;
                if (ucm != null && ucm.geoLocation != null)
                {
                    // The reply is cast to string; a reply of another type throws and is logged by
                    // the catch.
                    LitJson.JsonData jd = LitJson.JsonMapper.ToObject((string)data);
                    if (((IDictionary)jd["data"]).Contains("ipadd"))
                    {
                        if (((IDictionary)jd["data"]["ipadd"]).Contains("country"))
                        {
                            if (jd["data"]["ipadd"]["country"].IsString)
                            {
                                ucm.geoLocation.location.IP_Country = jd["data"]["ipadd"]["country"].ToString();
                            }
                            // The IP province is read only inside the country-key check, so a
                            // reply with a province but no country leaves IP_Province unchanged.
                            if (((IDictionary)jd["data"]["ipadd"]).Contains("province"))
                            {
                                if (jd["data"]["ipadd"]["province"].IsString)
                                {
                                    ucm.geoLocation.location.IP_Province = jd["data"]["ipadd"]["province"].ToString();
                                }
                            }
                        }
                    }

                    if (((IDictionary)jd["data"]).Contains("geo"))
                    {
                        LitJson.JsonData geoJD = jd["data"]["geo"];
                        // The IsObject check guards the IDictionary casts below; a non-object geo
                        // value is skipped.
                        if (geoJD.IsObject)
                        {
                            if (((IDictionary)geoJD).Contains("addressComponent"))
                            {
                                if (((IDictionary)geoJD["addressComponent"]).Contains("country"))
                                {
                                    if (geoJD["addressComponent"]["country"].IsString)
                                    {
                                        ucm.geoLocation.location.Geo_Country = geoJD["addressComponent"]["country"].ToString();
                                    }
                                }
                                if (((IDictionary)geoJD["addressComponent"]).Contains("province"))
                                {
                                    if (geoJD["addressComponent"]["province"].IsString)
                                    {
                                        ucm.geoLocation.location.Geo_Province = geoJD["addressComponent"]["province"].ToString();
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

		private PlayerModel playerData
		{
			get { return GameModel.ModelLayer.Instance.playerModel; }
		}

        /// <summary>
        /// Only raises the flag; the heavy work runs later in OnUpdate.
        /// </summary>
        void OnFileSystemOK()
        {
            m_bFileSystemOK = true;
        }


        //预加载资源加载完成
        void OnPreLoadUIFinish()
        {
            // Unsubscribes itself, so only the first finish event is handled.
            Global.Messenger.RemoveListener(DgMsgID.MSG_EVENT_PRELOAD_UI_FINISH, OnPreLoadUIFinish);
            m_bPreloadComplete = true;
        }


        /// <summary>
        /// 异步初始化
        /// </summary>
        void InitVersion()
        {
            // Delegates to the shared version model's initVersion.
            VersionData versionData = GameModel.ModelLayer.Instance.versionData;
            versionData.initVersion();
        }
    }
}
