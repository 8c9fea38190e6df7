using System.Collections.Generic;

namespace GameData
{
    public enum BornType
    {
        Order = 0,
        Chaos = 1,
    }

    public enum BornAction
    {
        None = 0,
        Stand = 1,
    }

    /// <summary>
    /// How a placed monster wakes up.
    /// </summary>
    public enum AwarkCondType
    {
        AWARK_NONE = 0,
        AWARK_POS,
        AWARK_SEE,
        AWARK_BEHIT,
        AWARK_KILL,
    }

    public enum DeadCondType
    {
        DeadCondNone = 0,
        DeadCondKill,
    }

    /// <summary>
    /// How and when an object enters the stage.
    /// </summary>
    public class BornParam
    {
        public BornType typeBorn;
        public BornAction actBorn;
        public bool bFaceRight;
        public TplNumber fDelayTime = new TplNumber();

        /// <summary>A copy that shares nothing with this one.</summary>
        public BornParam Copy()
        {
            BornParam param = new BornParam();
            param.typeBorn = typeBorn;
            param.actBorn = actBorn;
            param.bFaceRight = bFaceRight;
            param.fDelayTime = new TplNumber(fDelayTime.SRC_Value);
            return param;
        }
    }

    public class AwakeParam
    {
        public AwarkCondType type;
        public float fSight;
        public int nBeHitPID;
        public int nKillPID;
        public LVector3 posParam;
    }

    public class DeadTriParam
    {
        public DeadCondType type;
        public List<int> DeadTriList = new List<int>();
    }

    /// <summary>
    /// Where a jump point leads.
    /// </summary>
    public class JumpPointParam
    {
        public int nJumpID;
        public int nTargetScene;
        public int nTargetPart;
    }

    /// <summary>
    /// The condition that opens a door of a stage part.
    /// </summary>
    public class DoorCheckOpen
    {
        public int nCheckType;
        public int nParam;
    }

    /// <summary>
    /// One object placed on a stage part: monster, NPC, jump point, drop, ...
    /// </summary>
    public class ObjInfo
    {
        public int nObjID;
        public int nTemplateID;
        public int nLevel;
        public long nOwnerID;
        public long nNetID;
        public long nPlayerGuid;
        public string strPlayerName;
        public int nDesignationID;
        public int nKeepWhileSwitchPartNum;
        public int nMaxDiff;
        public int nMinDiff;
        public bool bExist;
        public bool bFaceRight;
        public bool bNeedKilled;
        public bool bRemote;
        public eCampKind eMyCamp;
        public LSVector vecPos;
        public LSVector vecScale;
        public BornParam bornParam;
        public AwakeParam awakeParam;
        public DeadTriParam deadParam;
        public List<BornParam> listBornParam;
        public List<BornParam> listLeaveParam;
        public JumpPointParam jumpPointParam;
        public DoorCheckOpen cDoorCheckOpen;
        public BattleCopyItem itemData;
    }

    /// <summary>
    /// One wave of monsters of a stage part.
    /// </summary>
    public class StageBatch
    {
        public bool bNeedKill;
        public StageBatchParam paramBat = new StageBatchParam();
        public Dictionary<int, ObjInfo> dictEntityInfo = new Dictionary<int, ObjInfo>();
    }

    public class SceneObjectShowOrHide
    {
        public string strObjectRes;
        public bool bIsShow;
    }

    /// <summary>
    /// One stage part (screen) of a battle scene: bounds, camera, music and what is placed on it.
    /// </summary>
    public class PartInfo
    {
        public int nPartID;
        public bool bCanAttack;
        public bool bCanFreeMove;
        public bool bNeedCopyName;
        public bool bNeedReadyUI;
        public float fHeroSpeedDown;
        public float fHeroSpeedLeft;
        public float fHeroSpeedRight;
        public float fHeroSpeedUp;
        public float fWalkBoundDown;
        public float fWalkBoundUp;
        public float nWalkBoundLeft;
        public float nWalkBoundRight;
        public int nCameraBoundLeft;
        public int nCameraBoundRight;
        public int nCameraLeftOffset;
        public int nCameraRightOffset;
        public int nCameraParamConfigId;
        public string strBaseAssetID;
        public string strCameraAssetID;
        public string strPickAssetID;
        public string strBGMID;
        public string strBossBGM;
        public string strAwardBGM;
        public string strLoseBGM;
        public string strSoundAmb;
        public string strScene3DAudio;
        public LVector3 vecBossDropPoint;
        public LVector3 vecCameraInitPos;
        public LVector2 vecPushMapGap;
        public Dictionary<int, string> dictBoatHitHeroAudio = new Dictionary<int, string>();
        public Dictionary<int, LVector3> dictBoatHitHeroForce = new Dictionary<int, LVector3>();
        public Dictionary<int, ObjInfo> DictBroken = new Dictionary<int, ObjInfo>();
        public Dictionary<int, ObjInfo> DictPit = new Dictionary<int, ObjInfo>();
        public Dictionary<int, StageBatch> dictStageBatch = new Dictionary<int, StageBatch>();
        public Dictionary<int, SceneAnimData> sceneAnimDatas = new Dictionary<int, SceneAnimData>();
        public List<SceneObjectShowOrHide> sceneObjectShowList = new List<SceneObjectShowOrHide>();
    }

    /// <summary>
    /// A scene animation: its parts play together, on awake or when triggered.
    /// </summary>
    public class SceneAnimData
    {
        public int nID;
        public bool playOnAwake;
        public SceneAnimDataPartBase[] dataArr;

        /// <summary>
        /// Drops the effects the animation has started.
        /// </summary>
        public void Close()
        {
            if (dataArr == null)
            {
                return;
            }
            for (int i = 0; i < dataArr.Length; i++)
            {
                SADP_PlayEffect play = dataArr[i] as SADP_PlayEffect;
                if (play != null)
                {
                    play.effectInstance = null;
                }
            }
        }
    }

    public class SceneAnimDataPartBase
    {
        public eSceneAnimType animType;
        public float fDelay;
    }

    /// <summary>
    /// A stage: its scene asset and parts.
    /// </summary>
    public class SceneInfo
    {
        public int nSceneID;
        public string strName;
        public string strSceneAsset;
        public bool isSecretScene;
        public Dictionary<int, PartInfo> dictPart = new Dictionary<int, PartInfo>();
    }

    /// <summary>
    /// An item dropped in a battle copy and picked up there.
    /// </summary>
    public class BattleCopyItem : ItemData
    {
        public string strDropMainAsset;
        public int nPicker;
        public List<int> m_listAbilityID = new List<int>();
    }
}
