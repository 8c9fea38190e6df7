/*
 * Keeps one NetworkConnection per ServerType and one static client stub per service, all created
 * together in Initialized. Callers register a connection with CreateServer, then open it with
 * Connect or ReConnect. Those two set bReconnect first, so the connection's own login knows
 * whether to start a new session or resume one. Update pumps every registered connection each
 * frame. A stub call reaches Send, which picks the connection from the controller's serverType and
 * falls back to the gate when the controller is null. Finalized closes every connection and
 * empties the registry.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using protocol;
using net;
using net.Controller;
using net.Rpc;
using UnityEngine;

/// <summary>
/// The game's network manager: owns the server connections (gate, watch), the client stub of
/// every service, and routes each call to the connection its controller names. It stands in the
/// global namespace: files of every namespace name it without a using.
/// </summary>
public class RpcNet
{
    #region 单例
    /// <summary>
    /// Created on the first read of Instance and kept afterwards; Finalized clears the connections
    /// but leaves this instance in place.
    /// </summary>
    private static RpcNet s_instance;

    public static RpcNet Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new RpcNet();
            return s_instance;
        }
    }
    #endregion

    #region 服务存根
    /// <summary>
    /// Every stub is null until Initialized runs, so a service call made before then throws
    /// NullReferenceException where the stub is used.
    /// </summary>
    public static C2NGateService stubGateS;
    public static C2TService stubTService;
    public static C2STownService townService;
    public static C2GBattleService stubBS;
    public static C2WWatchCenterService stubWatchCenterS;
    public static C2SLobbyService stubLobby;
    // The social lobby stub is the lobby stub; the ping helper checks it before reporting.
    public static C2SLobbyService stubSLBS;
    public static C2SMatchmakingService stubSMBS;
    public static C2SPlayerService stubPlayerS;
    public static C2SItemService stubItemS;
    public static C2SBagService stubBagService;
    public static C2SActivityService stubActivityS;
    public static C2SDynamicService stubDynamicS;
    public static C2SCopyService stubCopyS;
    public static C2SChallengeService stubChallenge;
    public static C2SAsyncService stubAsyncS;
    public static C2SBattleService stubBattleSevice;
    public static C2SBattlePassService stubBattlePassS;
    public static C2SMasterService stubMasterS;
    public static C2SMatrixService stubMatrixS;
    public static C2SVipService stubVIPS;
    public static C2SSignService stubSignS;
    public static C2SGuildService stubGuild;
    public static C2SFriendService stubFS;
    public static C2SChatService stubChat;
    public static C2ChtService stubGateCht;
    public static C2SPromotionService stubPromotion;
    public static C2SCommonService stubCommonS;
    public static C2SCampaignService stubCampainService;
    public static C2SLuckPackService stubLuckPack;
    public static C2SAchievementService stubAchievementS;
    public static C2SHonorService stubHonorS;
    public static C2SBuddyService stubBuddyS;
    public static C2SGuideService stubGuideS;
    #endregion

    public bool bConnectBattle = false;

    /// <summary>
    /// Holds at most one connection per key. Many ServerType names alias Gate, so
    /// ServerType.LOBBY_SERVER and ServerType.Gate both use key 0 and reach the same entry.
    /// </summary>
    private Dictionary<ServerType, NetworkConnection> m_dictServer = new Dictionary<ServerType, NetworkConnection>();

    /// <summary>
    /// Milliseconds of a steady clock, for measuring round trips.
    /// </summary>
    public static long CurSysTime
    {
        // Environment.TickCount64 counts milliseconds since system start as a 64-bit value, so
        // round-trip differences stay correct past the roughly 24.9 days at which the 32-bit
        // TickCount wraps.
        get { return Environment.TickCount64; }
    }

    /// <summary>
    /// The matchmaking stub may be used only while the gate is logged in.
    /// </summary>
    public static bool CanStubSMBSUse
    {
        // False when Initialized has not run, when no gate connection is registered, or when the
        // registered one reports not connected.
        get { return stubSMBS != null && Instance.IsConnect(ServerType.Gate); }
    }

    #region 生命周期
    public void Initialized()
    {
        // Stubs hold no socket; each only names its service and sends through Instance, so they
        // can be built before any connection exists. Calling Initialized again replaces every stub
        // with a new object.
        stubGateS = new C2NGateService();
        stubTService = new C2TService();
        townService = new C2STownService();
        stubBS = new C2GBattleService();
        stubWatchCenterS = new C2WWatchCenterService();
        stubLobby = new C2SLobbyService();
        // Points at the same object as stubLobby, so both names reach one stub.
        stubSLBS = stubLobby;
        stubSMBS = new C2SMatchmakingService();
        stubPlayerS = new C2SPlayerService();
        stubItemS = new C2SItemService();
        stubBagService = new C2SBagService();
        stubActivityS = new C2SActivityService();
        stubDynamicS = new C2SDynamicService();
        stubCopyS = new C2SCopyService();
        stubChallenge = new C2SChallengeService();
        stubAsyncS = new C2SAsyncService();
        stubBattleSevice = new C2SBattleService();
        stubBattlePassS = new C2SBattlePassService();
        stubMasterS = new C2SMasterService();
        stubMatrixS = new C2SMatrixService();
        stubVIPS = new C2SVipService();
        stubSignS = new C2SSignService();
        stubGuild = new C2SGuildService();
        stubFS = new C2SFriendService();
        stubChat = new C2SChatService();
        stubGateCht = new C2ChtService();
        stubPromotion = new C2SPromotionService();
        stubCommonS = new C2SCommonService();
        stubCampainService = new C2SCampaignService();
        stubLuckPack = new C2SLuckPackService();
        stubAchievementS = new C2SAchievementService();
        stubHonorS = new C2SHonorService();
        stubBuddyS = new C2SBuddyService();
        stubGuideS = new C2SGuideService();
    }

    public void Update()
    {
        // Each connection pumps its protocol and processes packets only while connected. Code run
        // from here must not add or remove registrations, or the foreach throws
        // InvalidOperationException.
        foreach (NetworkConnection connection in m_dictServer.Values)
            connection.Update();
    }

    public void Finalized()
    {
        foreach (NetworkConnection connection in m_dictServer.Values)
            connection.Finalized();
        // Every connection has already closed and dropped its protocol, so after this GetServer
        // returns null for every type until CreateServer runs again.
        m_dictServer.Clear();
    }
    #endregion

    #region 连接
    public void CreateServer(ServerType type, NetworkConnection connection)
    {
        NetworkConnection old;
        // Replacing a registration finalizes the previous connection so its socket closes.
        // Registering the same object again just stores it again.
        if (m_dictServer.TryGetValue(type, out old) && old != connection)
            old.Finalized();
        m_dictServer[type] = connection;
    }

    public NetworkConnection GetServer(ServerType type)
    {
        NetworkConnection connection;
        // For an unregistered type TryGetValue leaves connection null, and every caller here
        // checks for that.
        m_dictServer.TryGetValue(type, out connection);
        return connection;
    }

    public void Connect(ServerType type, string ip, int port, int serverId)
    {
        NetworkConnection connection = GetServer(type);
        if (connection == null)
        {
            Debug.LogError("[RpcNet] no connection for " + type);
            return;
        }
        // Cleared before Connect, so the handshake starts a new session even if the previous call
        // was ReConnect.
        connection.bReconnect = false;
        connection.Connect(ip, port, serverId);
    }

    /// <summary>
    /// Connects again to resume the session kept by the connection.
    /// </summary>
    public void ReConnect(ServerType type, string ip, int port, int serverId)
    {
        NetworkConnection connection = GetServer(type);
        if (connection == null)
        {
            Debug.LogError("[RpcNet] no connection for " + type);
            return;
        }
        // Set before Connect because the connection reads it when connected to resume the kept
        // session instead of starting fresh.
        connection.bReconnect = true;
        connection.Connect(ip, port, serverId);
    }

    public bool IsConnect(ServerType type)
    {
        NetworkConnection connection = GetServer(type);
        return connection != null && connection.IsConnect();
    }

    public bool CanConnectTown()
    {
        NetworkConnection connection = GetServer(ServerType.Gate);
        // IsConnectTown defaults to IsConnect unless the gate connection's class overrides it.
        return connection != null && connection.IsConnectTown();
    }

    public void Close(ServerType type)
    {
        NetworkConnection connection = GetServer(type);
        if (connection != null)
            connection.Close();
    }

    /// <summary>
    /// Drops every socket without the close handshake; the connections stay registered.
    /// </summary>
    public void Shutdown()
    {
        // Unlike Finalized, the registry is kept, so Connect or ReConnect can reuse the same
        // connection objects.
        foreach (NetworkConnection connection in m_dictServer.Values)
            connection.Shutdown();
    }

    public void LoginGateBattle(int serverId)
    {
        NetworkConnection connection = GetServer(ServerType.Gate);
        // Does nothing when no gate connection is registered.
        if (connection != null)
            connection.ReqGateBattleConnect(serverId);
    }

    /// <summary>
    /// The watch center is reached through the gate: the callback runs at once while the gate
    /// is logged in.
    /// </summary>
    public void ConnectWatchCenter(Action callback)
    {
        // No connection is opened here. With the gate down it only logs, and the callback never
        // runs.
        if (!IsConnect(ServerType.Gate))
        {
            Debug.LogError("[RpcNet] ConnectWatchCenter: gate not connected");
            return;
        }
        if (callback != null)
            callback();
    }
    #endregion

    #region 调用
    /// <summary>
    /// Controller for one call: the reply goes to cb (none when null); the call goes to the
    /// connection of type.
    /// </summary>
    public net.Controller.Controller SetCallBack(MessageCBDelegate cb = null, ServerType type = ServerType.Default)
    {
        // A new controller for each call; the default type is Gate, because Default aliases it.
        return new net.Controller.Controller(cb, type);
    }

    internal void Send(net.Controller.Controller controller, string service, string method, IExtensible request, Type responseType, Action<IExtensible> done)
    {
        // A null controller, as on pushed notices, routes to the gate.
        ServerType type = controller != null ? controller.serverType : ServerType.Default;
        NetworkConnection connection = GetServer(type);
        if (connection == null)
        {
            Debug.LogError("[RpcNet] " + service + "." + method + ": no connection for " + type);
            return;
        }
        // The connection's bool result (false when its protocol is gone) is dropped, so a call on
        // a closed connection is lost without a log.
        connection.Send(controller, service, method, request, responseType, done);
    }
    #endregion
}
