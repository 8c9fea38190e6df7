/*
 * Serializable bundle of every setting used to build an entity: identity, camp, level, transform,
 * template, owner, spawn and death parameters, and flags for pvp, robot, soldier and pooling
 * behaviour. Clear returns a newly built instance with default values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameData;
using libLockstep;
using Global;
using ENTITY_TYPE = GameData.ActivityShareData;
using BattleLogic;
using GameModel;

namespace JalreRia
{

    [Serializable]
    public class sEntityConstructionParam
    {
        public long nPlayerGuid;
        public string strPlayerName;
        public int nTempID;
        public int nDesignationID;
        public eCampKind eCamp;
        public int nLevel;
        public LVector3 vecPos;
        public bool bScale;
        public LVector3 vecScale;
        public bool bRotation;
        public LVector3 vecRotaion;
        public bool bFaceRight;
        public bool bExist;
        public bool bRemote;
        public long nNetID;
        public int nObjID;
        public long nOwnerID;
        public EntityTplData tpltData;
        /// <summary>
        /// Owner, tpltData and the parameter objects are all null after Clear.
        /// </summary>
        public AnimatedEntity Owner;
        public BornParam bornParam;
        public AwakeParam awakeParam;
        public DeadTriParam deadParam;
        public JumpPointParam jumpPointParam;
        public ItemData itemData;
        public bool bHalo;
        public bool bFriendAssist;
        public bool bIsNotAutoRemove;
        public bool bIsFromPvp;
        /// <summary>
        /// Both spawn lists are null after Clear, not empty.
        /// </summary>
        public List<BornParam> listBornParam;
        public List<BornParam> listLeaveParam;
        public bool bIsSoldiers;
        public int nKeepWhileSwitchPartNum;
        public bool bIsRobot;
        public float fRobotAttrRatio;
        public DoorCheckOpen cDoorCheckOpen;

        /// <summary>
        /// Each access builds a new object, so callers can change the result without affecting
        /// other users of Clear.
        /// </summary>
        public static sEntityConstructionParam Clear
        {
            get
            {
                sEntityConstructionParam param = new sEntityConstructionParam();
                param.nPlayerGuid = 0;
                param.strPlayerName = null;
                param.nTempID = 0;
                param.nDesignationID = 0;
                // Defaults describe a plain entity: camp CampSof, placed at the origin with unit
                // scale and no rotation, facing right, halo on and not removed automatically.
                param.eCamp = eCampKind.CampSof;
                param.vecPos = LVector3.zero;
                param.bScale = false;
                param.vecScale = LVector3.one;
                param.bRotation = false;
                param.vecRotaion = LVector3.zero;
                param.bFaceRight = true;
                param.bExist = false;
                param.bRemote = false;
                param.nNetID = 0;
                param.nObjID = 0;
                param.nOwnerID = 0;
                param.tpltData = null;
                param.bornParam = null;
                param.awakeParam = null;
                param.deadParam = null;
                param.Owner = null;
                param.itemData = null;
                param.bHalo = true;
                param.bFriendAssist = false;
                param.bIsNotAutoRemove = true;
                param.bIsFromPvp = false;
                param.listBornParam = null;
                param.listLeaveParam = null;
                param.bIsSoldiers = false;
                param.nKeepWhileSwitchPartNum = 0;
                param.bIsRobot = false;
                param.fRobotAttrRatio = 0f;
                param.nPicker = 0;
                param.isInCity = false;
                // Clear leaves nLevel, jumpPointParam, cDoorCheckOpen, isTransfigurationHero,
                // isNeedPool and isOnlyModel at their field defaults, so isNeedPool stays true.
                return param;
            }
        }
        public bool isTransfigurationHero = false;
        public int nPicker = 0;
        /// <summary>
        /// Defaults to true, and Clear does not change it.
        /// </summary>
        public bool isNeedPool = true;
        public bool isOnlyModel = false;
        public bool isInCity = false;
    }

}
