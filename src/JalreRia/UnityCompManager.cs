/*
 * Sets up the main scene's runtime services and joins the platform SDK. Initrilization finds the
 * "Main" object, attaches video, device and geolocation components to it, then wires the SDK.
 * InitPlatform registers one cached forwarding handler per SDK channel, so commands broadcast
 * there reach SDKBridge.Call, while SDK events are parsed back into GMsgID broadcasts. Destroy
 * removes the same cached handlers. InitUIRoot and InitUIRootPrefab locate scene UI objects,
 * prepare the UI camera's video and audio, and detach the module root, which the properties then
 * expose. InitNetAnalysisSDK asks the server for a ping list, resolves its hosts to IPs and
 * broadcasts a registration command.
 */
using GameData;
using Global;
using LitJson;
using UnityEngine;
using GFramework;
using UEGUI;
using SDKPluginManager;
using protocol;
using ProtoBuf;
using RpcCommon;
using System;
using net.Controller;
using System.Net;
using System.Net.NetworkInformation;
using UnityEngine.Rendering;
using UnityEngine.Video;
using 演示用GM;
using Framework;
using UnityEngine.SceneManagement;
using GameModel;
using System.Text;
/// <summary>
/// 初始化MainSence(主场景)
/// </summary>
/// 
namespace JalreRia
{
    public class UnityCompManager
    {
        /// <summary>
        /// Holds the single instance; CreateInstance replaces it and ReleaseInstance clears it.
        /// </summary>
        private static UnityCompManager m_tSingleton;
        public DeviceSystemComponent deviceSystemComponent;
        public GEOLocation geoLocation;
        /// <summary>
        /// Stays null when no object named "Main" exists, and then AddComponentToMain and
        /// GetComponent return null.
        /// </summary>
        private GameObject objMain = null;// 挂载所有组件的主节点
        /// <summary>
        /// Set only after a ping-list response is processed without an exception; until then
        /// InitNetAnalysisSDK sends a request on every call.
        /// </summary>
        private bool bIsNetAnalysisInit = false;
        private UIRoot _root = null;

        private GameObject _downLoadUIObj;
        private GameObject _m_objUIRoot;                       // UIRoot
        private Camera _m_objUICamera = null;                  // UICamera
        private Camera _moduleRootCamera;                      // 模块摄像机  顶掉UICamera深度优先显示


        private Transform _moduleRootTf;
        private Transform _m_rootAttachTrans;


        /// <summary>
        /// Always builds and stores a new instance; the previous one is dropped without its Destroy
        /// being called, so any listeners it registered stay until that runs.
        /// </summary>
        public static UnityCompManager CreateInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }

            m_tSingleton = new UnityCompManager();
            return m_tSingleton;
        }
        /// <summary>
        /// Returns null before CreateInstance and after ReleaseInstance.
        /// </summary>
        public static UnityCompManager Instance()
        {
            return m_tSingleton;
        }

        public static void ReleaseInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }
        /// <summary>
        /// objMain must be looked up before the AddComponentToMain calls, and SDKCallBack is
        /// initialised before InitPlatform assigns its OnSdkEvent hook; the method returns true in
        /// every case.
        /// </summary>
        public bool Initrilization()
        {
            objMain = GameObject.Find("Main");

            InitLogSystem();

            AddComponentToMain<UIVideoPlayManager>();

            deviceSystemComponent = AddComponentToMain<DeviceSystemComponent>();

            geoLocation = AddComponentToMain<GEOLocation>();

            SDKCallBack.Instance.Init();
            InitPlatform();

            return true;
        }
        public void InitLogSystem()
        {
        }
        /// <summary>
        /// The three base tags follow value on every call, but the extended tags change only when
        /// the saved LogLevel is above 0; GetInt gives 0 for a missing key, so with no LogLevel,
        /// passing false leaves them as they were.
        /// </summary>
        public void SetLSLogEnable(bool  value)
        {           
            LSLog.bLogRecord = value;
            UnityEngine.Debug.Log("SetLSLogEnable bLogRecord:" + GameUtils.strPersistentDir);
            LSLog.SetLogTrigger(LSLogTag.TAG_DEBUG, value);
            LSLog.SetLogTrigger(LSLogTag.TAG_PROTOCOL, value);
            LSLog.SetLogTrigger(LSLogTag.TAG_DATATABLE, value);
            if (PlayerPrefs.GetInt("LogLevel") > 0)
            {
                LSLog.SetLogTrigger(LSLogTag.TAG_DEBUG_EX, value);  //打印断线日志需要开启
                LSLog.SetLogTrigger(LSLogTag.TAG_NET, value); //打印断线日志需要开启
                LSLog.SetLogTrigger(LSLogTag.TAG_DGE, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_MSG, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_GFX, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_SERICHECK, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_AB_UPDATE, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_BATTLE, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_PERFA, value);
                LSLog.SetLogTrigger(LSLogTag.TAG_PLAYBACK, value);
                LSLog.SetLogTrigger(LSLogTag.Tag_SDK, value);
                UEGUI.LoopScrollRect.bLogEnable = value; //触发检测滚动
            }

        }
        /// <summary>SDK channels on which the game gives the platform SDK its commands (name, argument).</summary>
        private static readonly GMsgID[] s_arrSdkChannel =
        {
            GMsgID.Audio, GMsgID.Driver_UnityMessage, GMsgID.GMsgID_GameStatus_State, GMsgID.GMsg_SDK_Call,
            GMsgID.NetAnalysis, GMsgID.PLATFORM_REFRESH_ROLE, GMsgID.PerfSight_SetQuality, GMsgID.SDK_JUSDKQUERY,
            GMsgID.SdkOpen, GMsgID.Voice_Command, GMsgID.commandinvoke, GMsgID.loginPap,
        };

        /// <summary>
        /// Joins the platform SDK: the game's commands on the SDK channels go to the SDK bridge, and the
        /// SDK's events come back as the GMsgID broadcast of the same name (with its text argument, if any).
        /// </summary>
        public void InitPlatform()
        {
            // Each handler comes from the cache, so Destroy later passes RemoveListener the very
            // delegate added here.
            for (int i = 0; i < s_arrSdkChannel.Length; ++i)
                Messenger.AddListener<string, object>(s_arrSdkChannel[i], GetSdkChannelHandler(s_arrSdkChannel[i]));
            // A single assignment, so it replaces any hook set earlier.
            SDKCallBack.Instance.OnSdkEvent = OnSdkEvent;
        }

        /// <summary>
        /// A fresh lambda per call would be a different delegate instance, so handlers are cached
        /// per channel to keep the add and remove pairs identical.
        /// </summary>
        private System.Collections.Generic.Dictionary<GMsgID, Callback<string, object>> m_dictSdkHandler = new System.Collections.Generic.Dictionary<GMsgID, Callback<string, object>>();

        /// <summary>
        /// The handler captures the enum's name; for example, a command on GMsgID.Audio becomes
        /// SDKBridge.Call("Audio", command, arg).
        /// </summary>
        private Callback<string, object> GetSdkChannelHandler(GMsgID channel)
        {
            Callback<string, object> handler;
            if (!m_dictSdkHandler.TryGetValue(channel, out handler))
            {
                string strChannel = channel.ToString();
                handler = (command, arg) => SDKBridge.Call(strChannel, command, arg);
                m_dictSdkHandler.Add(channel, handler);
            }
            return handler;
        }

        /// <summary>
        /// The event name must match a GMsgID member exactly, since TryParse is case-sensitive
        /// here; unknown names are logged and dropped. A null arg gives a parameterless broadcast
        /// and any other value a string broadcast, so listeners must use the matching signature.
        /// </summary>
        private void OnSdkEvent(string eventName, string arg)
        {
            GMsgID id;
            if (!Enum.TryParse(eventName, out id))
            {
                LSLog.LogWarning("UnityCompManager: unknown SDK event " + eventName);
                return;
            }
            if (arg == null)
                Messenger.Broadcast(id);
            else
                Messenger.Broadcast<string>(id, arg);
        }
        public void InitUIRoot()
        {
            // GameObject.Find returns only active objects, and any missing link in this chain
            // throws.
            Canvas canvas = GameObject.Find("UILayer/Canvas").GetComponent<Canvas>();
            Camera tCamera = canvas.worldCamera;
            _m_objUICamera = tCamera;
            VideoPlayer videoPlayer = tCamera.gameObject.GetComponent<VideoPlayer>();
            // The VideoPlayer is added only when missing, and these settings apply only to one
            // added here, so repeated calls neither duplicate it nor override an existing one.
            if (videoPlayer == null)
            {
                videoPlayer = tCamera.gameObject.AddComponent<VideoPlayer>();
                videoPlayer.playOnAwake = false; //不设置则出现闪动
                videoPlayer.renderMode = VideoRenderMode.CameraNearPlane; //设置范围
                videoPlayer.aspectRatio = VideoAspectRatio.FitVertically;//根据高度缩放
            }
            AudioSource audioSource = tCamera.gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = tCamera.gameObject.AddComponent<AudioSource>();
                audioSource.playOnAwake = false; //不设置则出现闪动
            }
            UIVideoPlayManager.instance.SetVideoPlayer(videoPlayer, audioSource);
            float scalX = WorldManager.Instance().screenUnit.GetScaleX();

            GameObject UILayer = GameObject.Find("UILayer");
            _moduleRootTf = UILayer.transform.Find("ModuleRoot");
            // Detaching keeps the world scale by default, which is why the local scale is reset to
            // one next.
            _moduleRootTf.SetParent(null);

            _moduleRootTf.localScale = Vector3.one;
            // Only the root object's layer changes; its children keep their own layers.
            _moduleRootTf.gameObject.layer = CameraLayer.Getlayer(CameraLayer.Default);
            _moduleRootCamera = _moduleRootTf.Find("Camera").GetComponent<Camera>();
            _moduleRootCamera.farClipPlane = 100;
            // The module camera is left inactive here.
            if (_moduleRootCamera.gameObject.activeSelf) _moduleRootCamera.gameObject.SetActive(false);


        }
        public void InitUIRootPrefab()
        {
            _downLoadUIObj = GameObject.Find("ui_download");

            // Find returns only active objects, so the object is found and then hidden.
            if (_downLoadUIObj.activeSelf) _downLoadUIObj.SetActive(false);
        }
        public GameObject downLoadUIObj { get { return _downLoadUIObj; } }
        public GameObject m_objUIRoot { get { return _m_objUIRoot; } set { _m_objUIRoot = value; } }
        public Camera m_objUICamera { get { return _m_objUICamera; } }
        public Camera moduleRootCamera { get { return _moduleRootCamera; } }
        public Transform moduleRootTf { get { return _moduleRootTf; } set { _moduleRootTf = value; } }
        public Transform m_rootAttachTrans { get { return _m_rootAttachTrans; } set { _m_rootAttachTrans = value; } }
        public UIRoot root { get { return _root; } set { _root = value; } }

        /// <summary>
        /// Ignored while the stage is in an enemy break, and also while the UI camera has not yet
        /// been set by InitUIRoot.
        /// </summary>
        public void SetUICameraMask(int nMask)
        {
            if (WorldManager.Instance().GetLayer<StageLayer>()._bIsInEnemyBreak)
            {
                return;//避免战斗打断刷新cullingMask  导致遮罩不刷新
            }
            if (_m_objUICamera != null)
            {
                _m_objUICamera.cullingMask = nMask;
            }
        }
        public void Update()
        {
        }
        public void Destroy()
        {
            // The stop command is broadcast before the listeners are removed, so it still reaches
            // the NetAnalysis forwarding handler.
            Messenger.Broadcast<string, object>(GMsgID.NetAnalysis, "NetAnalysis_Stop", null);
            for (int i = 0; i < s_arrSdkChannel.Length; ++i)
                Messenger.RemoveListener<string, object>(s_arrSdkChannel[i], GetSdkChannelHandler(s_arrSdkChannel[i]));
            SDKCallBack.Instance.OnSdkEvent = null;
        }

        /// <summary>
        /// Each call adds a new component, even if one of that type is already present.
        /// </summary>
        public T AddComponentToMain<T>() where T : MonoBehaviour
        {
            if (objMain != null)
            {
                return objMain.AddComponent<T>();
            }
            return null;
        }

        public T GetComponent<T>() where T : MonoBehaviour
        {
            if (objMain != null)
            {
                return objMain.GetComponent<T>();
            }
            return null;
        }

        public void InitNetAnalysisSDK()
        {
            if (bIsNetAnalysisInit)
                return;
            C2SPingTestListRequest request = new C2SPingTestListRequest();
            request.package_name = SDKBridge.GetNetAnalysisPackageName();
            // The result arrives asynchronously in OnResPingTestList.
            RpcNet.stubCommonS.IPPingTestList(RpcNet.Instance.SetCallBack(OnResPingTestList), request);
        }


        /// <summary>
        /// The do/while(false) lets each failure case leave early with break: a server error shows
        /// a prompt with its code, and a null response is logged.
        /// </summary>
        private void OnResPingTestList(IExtensible requestStub, IExtensible responseStub, IExtensible errorStub)
        {
            do
            {
                if (errorStub != null)
                {
                    Error errorStubX = (Error)errorStub;
                    Messenger.Broadcast<string, object>(DgMsgID.UGUI_Prompt_TipsCtrl, "UGUI_Prompt_TipsCtrl", errorStubX.code);
                    break;
                }
                else if (responseStub == null)
                {
                    LSLog.LogError("C2SPingTestListResponse responseStub==null");
                    break;
                }
                C2SPingTestListResponse response = null;
                try
                {
                    response = (C2SPingTestListResponse)responseStub;

                    //initValue
                    string strIPList = response.ip_list;
                    string strAppKey = response.app_key;
                    string strPublicKey = response.public_key;
                    // Turns literal backslash-n pairs in the received key text into real line
                    // breaks.
                    strPublicKey = strPublicKey.Replace("\\n", "\n");

                    // Hosts are '|'-separated; each is resolved and its first address joined with
                    // commas, so "h1|h2" gives "ip1,ip2". A host that fails to resolve is logged
                    // and skipped.
                    string[] hostList = strIPList.Split('|');
                    StringBuilder strHost = new StringBuilder();
                    //服务器域名 先干掉域名
                    for (int i = 0; i < hostList.Length; ++i)
                    {
                        try
                        {
                            IPAddress[] ipAdress = Dns.GetHostAddresses(hostList[i]);
                            strHost.Append(ipAdress[0].ToString());
                            if (i < hostList.Length - 1)
                                strHost.Append(',');
                        }
                        catch (Exception ex)
                        {
                            LSLog.LogError("Dns.GetHostAddresses Error=" + ex.ToString() + " ip=" + hostList[i]);
                            continue;
                        }
                    }

                    //iP 添加本次httpserIp  httpIp把域名干掉
                    try
                    {
                        // The current HTTP server's first address is appended with a leading comma
                        // unless that text already appears in the raw received list; this is a
                        // substring check against the unresolved list.
                        IPAddress[] ipAdress = Dns.GetHostAddresses(HttpServer.hCurServer.strHttpIP);
                        if (!strIPList.Contains(ipAdress[0].ToString()))
                            strHost.Append("," + ipAdress[0].ToString());
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError("Dns.GetHostAddresses Error=" + ex.ToString() + " ip=" + HttpServer.hCurServer.strHttpIP);
                    }

                    // Reached only if nothing above threw, so after an exception a later
                    // InitNetAnalysisSDK call tries again.
                    bIsNetAnalysisInit = true;
                    // The argument array is ordered: app key, public key, comma-joined IPs, player
                    // id, then saved login account (empty when unset).
                    Messenger.Broadcast<string, object>(GMsgID.NetAnalysis, "NetAnalysis_Regist", new object[] { strAppKey, strPublicKey, strHost.ToString(), ModelLayer.Instance.playerModel.m_nPlayerID.ToString(), PlayerPrefs.GetString("LoginAccount") });
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, and the init flag stays false.
                    LSLog.LogError(ex.Message);
                }
                break;
            } while (false);
        }
    }
}
