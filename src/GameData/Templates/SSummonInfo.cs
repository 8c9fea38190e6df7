/*
 * Settings of one summon: template, monster name, maximum count and time, attribute extend ratio,
 * born position and random range, born and leave parameters, master-following and path-locking
 * options, and a trigger skill. Both BornParam lists start empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SSummonInfo
    {
        public List<BornParam> listleaveParam = new List<BornParam>();
        public List<BornParam> listbornParam = new List<BornParam>();
        public bool bIsNeedKill;
        public bool bMonsterFollowMaster;
        public bool bMonsterFollowMasterFace;
        public bool IsLockPath;
        public float LockPathSpeed;
        public int maxRandBornPos;
        public int minRandBornPos;
        public int nSummonAttrExtendRatio;
        public int nSummonMaxCount;
        public int nSummonMaxTime;
        public int nSummonTemplateID;
        public string strMonsterName;
        public int TriggerSkillID;
        public LSVector vecBornPos;
    }
}
