/*
 * Reads scene-related tables into dictionaries keyed by id and answers lookups on them: town
 * scenes, doors and NPCs; stage parts and the objects placed on them; copy groups and copies; PvE
 * entry parameters; UI scenes and NPC models. The classes with a non-empty LoadGameData clear
 * their own dictionaries first and refill them, mostly through CitySceneData.Rows, which turns a
 * missing table into an empty list. Getters called before loading find nothing, because the
 * dictionaries start empty. SceneDirInfoData loads nothing and reads tablemgr's Copy and Group
 * tables on each call. SceneConfigData links rows as it loads: objects go into their part's
 * batches, broken or pit maps, and the batches are then chained in ascending order.
 */
using System.Collections.Generic;
using JalreRia;
using Tableload;

namespace GameData
{
    public partial class CitySceneInfo
    {
        /// <summary>
        /// Key of DictCityScenes; LoadGameData also matches it against CitySceneMapData.nId to
        /// attach the scene's map row.
        /// </summary>
        public int nId;
        public string strName;
    }

    public partial class CitySceneMapData
    {
        /// <summary>
        /// Matched against CitySceneInfo.nId, so a map row belongs to the scene with the same id.
        /// </summary>
        public int nId;
    }

    public partial class EnterBornPos
    {
        public EnterBornPos()
        {
        }

        /// <summary>
        /// The box entities appear in when they come through a door (logic units).
        /// </summary>
        public EnterBornPos(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
        {
            // The float-to-long casts truncate toward zero, so 1.9 becomes 1 and -1.5 becomes -1;
            // fractional box bounds are lost.
            enterPosMin = new LSVector((long)minX, (long)minY, (long)minZ);
            enterPosMax = new LSVector((long)maxX, (long)maxY, (long)maxZ);
        }
    }

    /// <summary>
    /// Towns: scenes (CityScene, CitySceneMap), their doors (CityDoor) and function NPCs (CityNpc).
    /// </summary>
    public class CitySceneData : DataBase
    {
        /// <summary>
        /// Scene id to scene row; with duplicate ids in the table, the later row wins.
        /// </summary>
        public Dictionary<int, CitySceneInfo> DictCityScenes = new Dictionary<int, CitySceneInfo>();
        private Dictionary<int, CitySceneDoorInfo> m_dictDoor = new Dictionary<int, CitySceneDoorInfo>();
        private Dictionary<int, CitySceneNpcInfo> m_dictNpc = new Dictionary<int, CitySceneNpcInfo>();

        /// <summary>
        /// The map table is read into a local dictionary first, so each scene can be joined to its
        /// map in one pass over the CityScene rows.
        /// </summary>
        public override void LoadGameData()
        {
            DictCityScenes.Clear();
            m_dictDoor.Clear();
            m_dictNpc.Clear();
            Dictionary<int, CitySceneMapData> maps = new Dictionary<int, CitySceneMapData>();
            foreach (CitySceneMapData map in Rows<CitySceneMapData>("CitySceneMap"))
            {
                maps[map.nId] = map;
            }
            foreach (CitySceneInfo scene in Rows<CitySceneInfo>("CityScene"))
            {
                CitySceneMapData map;
                // A scene with no matching map row keeps whatever citySceneMapData it was created
                // with and is still added below.
                if (maps.TryGetValue(scene.nId, out map))
                {
                    scene.citySceneMapData = map;
                }
                DictCityScenes[scene.nId] = scene;
            }
            foreach (CitySceneDoorInfo door in Rows<CitySceneDoorInfo>("CityDoor"))
            {
                m_dictDoor[door.nId] = door;
            }
            foreach (CitySceneNpcInfo npc in Rows<CitySceneNpcInfo>("CityNpc"))
            {
                // Duplicate npc ids overwrite earlier rows, as in the loops above.
                m_dictNpc[(int)npc.nId] = npc;
            }
        }

        /// <summary>
        /// Never returns null: when the table loader returns null, callers get an empty list and
        /// their foreach loops simply run zero times. The other data classes in this file load
        /// their rows through it too.
        /// </summary>
        internal static List<T> Rows<T>(string strName) where T : new()
        {
            List<T> rows = tablemgr.Instance.LoadRows<T>(strName);
            return rows ?? new List<T>();
        }

        /// <summary>
        /// Returns null for an unknown scene id rather than throwing; the door and NPC getters
        /// below return their type's default in the same case.
        /// </summary>
        public CitySceneInfo GetSceneInfo(int nSceneID)
        {
            CitySceneInfo info;
            DictCityScenes.TryGetValue(nSceneID, out info);
            return info;
        }

        public CitySceneDoorInfo GetDoorInfo(int nDoorID)
        {
            CitySceneDoorInfo info;
            m_dictDoor.TryGetValue(nDoorID, out info);
            return info;
        }

        public CitySceneNpcInfo GetNpcInfo(int nNpcID)
        {
            CitySceneNpcInfo info;
            m_dictNpc.TryGetValue(nNpcID, out info);
            return info;
        }
    }

    /// <summary>
    /// A copy (instance) as the copy directory knows it.
    /// </summary>
    public class sCopyInfo
    {
        public int nGroupID;
        public int nCopyID;
        public int copy_id;
        public int nLevelStar;
        public int max_group;
        public int copyAndSceneType;
        public CopyBuddyPropExtra copyBuddyPropExtra;
        public CopyTeamPropExtra copyTeamPropExtra;
        public string strCopyName;
        public sCopyItemTbl copyTbl;
        /// <summary>
        /// Starts as an empty list on every new instance; MakeCopyInfo does not fill it.
        /// </summary>
        public List<ItemData> perfectRewards = new List<ItemData>();

        public int GetPVMCopyGroupId()
        {
            return nGroupID;
        }
    }

    /// <summary>
    /// The Copy table row of a copy, as shown in copy lists.
    /// </summary>
    public class sCopyItemTbl
    {
        /// <summary>
        /// Builds a new instance on each read, so changes made by one caller never reach another.
        /// </summary>
        public static sCopyItemTbl Clear
        {
            get { return new sCopyItemTbl(); }
        }

        public int nCopyID;
        public int nCopyId;
        public string strIndex;
        public string strName;
        public int nType;
        public int battleMax;
        public int passHits;
        public int passTime;
        public string starStr;
        public string nGuildLevelLimit;
        public List<DoubleIntClass> levelTimeList = new List<DoubleIntClass>();
        public List<ProgressRewardData> progressReward = new List<ProgressRewardData>();
    }

    /// <summary>
    /// The copy directory: groups (chapters) and the copies in them, from the Group and Copy
    /// tables.
    /// </summary>
    public class SceneDirInfoData : DataBase
    {
        /// <summary>
        /// Nothing is cached: every lookup below reads the tablemgr Copy and Group tables at call
        /// time.
        /// </summary>
        public override void LoadGameData()
        {
        }

        static StrucCTblCopy Copy(int nCopyID)
        {
            return tablemgr.Instance.g_oTblCopy.Get(nCopyID);
        }

        /// <summary>
        /// Returns null for a null row. Only the copy id (in both nCopyID and copy_id), group,
        /// name, star level and four copyTbl fields are filled; max_group is the group's
        /// m_nMaxCount, or 0 when the group row is missing. A new object is built on every call.
        /// </summary>
        static sCopyInfo MakeCopyInfo(StrucCTblCopy row)
        {
            if (row == null)
            {
                return null;
            }
            sCopyInfo info = new sCopyInfo();
            info.nCopyID = row.m_nID;
            info.copy_id = row.m_nID;
            info.nGroupID = row.m_nGroupID;
            info.strCopyName = row.m_strName;
            info.nLevelStar = row.m_nLevelStar;
            info.copyTbl = new sCopyItemTbl();
            info.copyTbl.nCopyID = row.m_nID;
            info.copyTbl.strIndex = row.m_strIndex;
            info.copyTbl.strName = row.m_strName;
            info.copyTbl.nType = row.m_nType;
            StrucCTblGroup group = tablemgr.Instance.g_oTblGroup.Get(row.m_nGroupID);
            info.max_group = group != null ? group.m_nMaxCount : 0;
            return info;
        }

        public int GetCopyGroupId(int nCopyID)
        {
            StrucCTblCopy row = Copy(nCopyID);
            // 0 stands for "copy not found", so a caller cannot tell it apart from a real group id
            // 0.
            return row != null ? row.m_nGroupID : 0;
        }

        public int GetPVMCopyGroupId(int nCopyID)
        {
            return GetCopyGroupId(nCopyID);
        }

        public int GetGrounpType(int nGroupID)
        {
            StrucCTblGroup group = tablemgr.Instance.g_oTblGroup.Get(nGroupID);
            return group != null ? group.m_nType : 0;
        }

        public void GetPvmCopyInfo(int nCopyID, out sCopyInfo info)
        {
            info = MakeCopyInfo(Copy(nCopyID));
        }

        /// <summary>
        /// The copy when it belongs to the group; null otherwise.
        /// </summary>
        public void GetPvmCopyInfo(int nGroupID, int nCopyID, out sCopyInfo info)
        {
            info = MakeCopyInfo(Copy(nCopyID));
            // A group id of 0 turns off the group check. Example: copy 101 in group 2 gives info
            // for (2, 101) and (0, 101), but null for (3, 101).
            if (info != null && nGroupID != 0 && info.nGroupID != nGroupID)
            {
                info = null;
            }
        }

        public void GetAllCopyInfo(int nGroupID, int nCopyID, out sCopyInfo info)
        {
            GetPvmCopyInfo(nGroupID, nCopyID, out info);
        }

        public void GetLobbyCopyInfo(int nGroupID, int nCopyID, out sCopyInfo info)
        {
            GetPvmCopyInfo(nGroupID, nCopyID, out info);
        }

        public void GetPvrCopyInfo(int nCopyID, ref sCopyInfo info)
        {
            // Overwrites whatever info held on entry, with null when the copy is unknown.
            info = MakeCopyInfo(Copy(nCopyID));
        }

        public stUICopyDesInfo GetBattleTitleInfo(int nCopyID)
        {
            // Returns null for an unknown copy; otherwise a new object holding only the copy id,
            // group id and name.
            StrucCTblCopy row = Copy(nCopyID);
            if (row == null)
            {
                return null;
            }
            stUICopyDesInfo info = new stUICopyDesInfo();
            info.nCopyID = row.m_nID;
            info.nGroupID = row.m_nGroupID;
            info.strCopyName = row.m_strName;
            return info;
        }

        public stUICopyDesInfo GetBattleTitleInfo(int nCopyID, int nLevel)
        {
            // Gives the same result as the one-argument overload.
            return GetBattleTitleInfo(nCopyID);
        }
    }

    /// <summary>
    /// A stage part row: the PartInfo fields plus the stage it belongs to.
    /// </summary>
    public class StagePartRow : PartInfo
    {
        /// <summary>
        /// Groups parts by stage in SceneConfigData.m_dictPart.
        /// </summary>
        public int nStageID;
    }

    /// <summary>
    /// An object placed on a stage part.
    /// </summary>
    public class StageObjRow : ObjInfo
    {
        public int nStageID;
        /// <summary>
        /// Together with nStageID, picks the PartInfo whose batch, broken or pit map receives this
        /// object.
        /// </summary>
        public int nPartID;
        /// <summary>
        /// For kinds 0 and 5, the key of the batch in the part's dictStageBatch; other kinds ignore
        /// it.
        /// </summary>
        public int nBatch;
        /// <summary>
        /// One of the Obj* constants of SceneConfigData; kinds outside 0 to 5 are only kept in the
        /// per-stage list.
        /// </summary>
        public int nKind;
    }

    /// <summary>
    /// Stages of battle scenes: the Stage table, their parts (StagePart) and the objects placed on
    /// them (StageObj: kind 0 monster of batch nBatch, 1 jump point, 2 NPC, 3 breakable, 4 pit,
    /// 5 boss of batch nBatch).
    /// </summary>
    public class SceneConfigData : DataBase
    {
        public const string strCombinName = "Combin";
        public const string PVP_Default_Pos = "PVP_Default_Pos";
        public const string PVP_Offline_Pos = "PVP_Offline_Pos";

        public const int ObjMonster = 0;
        public const int ObjJumpPoint = 1;
        public const int ObjNpc = 2;
        public const int ObjBroken = 3;
        public const int ObjPit = 4;
        public const int ObjBoss = 5;

        public int CurMonsterNum = 0;

        /// <summary>
        /// Stage id to part id to part; GetStageInfo hands out the inner dictionary itself, not a
        /// copy.
        /// </summary>
        private Dictionary<int, Dictionary<int, PartInfo>> m_dictPart = new Dictionary<int, Dictionary<int, PartInfo>>();
        /// <summary>
        /// Stage id to every object row of that stage, in table order, whatever its kind and
        /// whether or not its part exists.
        /// </summary>
        private Dictionary<int, List<StageObjRow>> m_dictObj = new Dictionary<int, List<StageObjRow>>();
        private Dictionary<int, Dictionary<string, NamePositionInfo>> m_dictNamePos = new Dictionary<int, Dictionary<string, NamePositionInfo>>();
        private Dictionary<int, DyBg_Data> m_dictDynamic = new Dictionary<int, DyBg_Data>();

        /// <summary>
        /// Parts must be loaded before objects, because each object is attached to its part through
        /// GetPartInfo; a later part row with the same stage and part id replaces the earlier one.
        /// </summary>
        public override void LoadGameData()
        {
            m_dictPart.Clear();
            m_dictObj.Clear();
            foreach (StagePartRow part in CitySceneData.Rows<StagePartRow>("StagePart"))
            {
                Dictionary<int, PartInfo> parts;
                if (!m_dictPart.TryGetValue(part.nStageID, out parts))
                {
                    parts = new Dictionary<int, PartInfo>();
                    m_dictPart.Add(part.nStageID, parts);
                }
                parts[part.nPartID] = part;
            }
            foreach (StageObjRow obj in CitySceneData.Rows<StageObjRow>("StageObj"))
            {
                List<StageObjRow> list;
                if (!m_dictObj.TryGetValue(obj.nStageID, out list))
                {
                    list = new List<StageObjRow>();
                    m_dictObj.Add(obj.nStageID, list);
                }
                // The row is listed before the part check, so GetObjs and GetTempIDByStageIDANDPID
                // still see objects whose part is missing.
                list.Add(obj);
                // A stage object's net id is its pid (the id its batch, need-kill and kill lists use).
                obj.nNetID = obj.nObjID;
                PartInfo part = GetPartInfo(obj.nStageID, obj.nPartID);
                if (part == null)
                {
                    continue;
                }
                // Monsters and bosses both go into the batch named by nBatch; a batch is created
                // the first time one of its members appears.
                if (obj.nKind == ObjMonster || obj.nKind == ObjBoss)
                {
                    StageBatch batch;
                    if (!part.dictStageBatch.TryGetValue(obj.nBatch, out batch))
                    {
                        batch = new StageBatch();
                        part.dictStageBatch.Add(obj.nBatch, batch);
                    }
                    batch.dictEntityInfo[obj.nObjID] = obj;
                    // A batch needs killing as soon as any one of its members does; nothing here
                    // sets it back to false.
                    if (obj.bNeedKilled)
                        batch.bNeedKill = true;
                }
                else if (obj.nKind == ObjBroken)
                {
                    part.DictBroken[obj.nObjID] = obj;
                }
                else if (obj.nKind == ObjPit)
                {
                    part.DictPit[obj.nObjID] = obj;
                }
            }
            // A part's batches come in their order: each after the first waits for the one before.
            foreach (Dictionary<int, PartInfo> parts in m_dictPart.Values)
            {
                foreach (PartInfo part in parts.Values)
                {
                    // Runs after every object has been filed, since batches are only created in
                    // the loop above. Example: batches 1, 3 and 7 give batch 3 nPreIndex 1 and
                    // batch 7 nPreIndex 3; the first batch's nPreIndex is not set here.
                    List<int> batches = new List<int>(part.dictStageBatch.Keys);
                    batches.Sort();
                    for (int i = 1; i < batches.Count; i++)
                    {
                        part.dictStageBatch[batches[i]].paramBat.nPreIndex = batches[i - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the Stage table has no row. Each call builds a new SceneInfo, but
        /// dictPart is the shared cached dictionary, so a caller that edits it changes what later
        /// calls see. A stage with no parts keeps SceneInfo's own default dictPart.
        /// </summary>
        public SceneInfo GetStageInfo(int nStageID)
        {
            StrucCTblStage row = tablemgr.Instance.g_oTblStage.Get(nStageID);
            if (row == null)
            {
                return null;
            }
            SceneInfo info = new SceneInfo();
            info.nSceneID = row.m_nID;
            info.strName = row.m_strName;
            info.strSceneAsset = row.m_strSceneAsset;
            // Any non-zero m_nSecret counts as secret.
            info.isSecretScene = row.m_nSecret != 0;
            Dictionary<int, PartInfo> parts;
            if (m_dictPart.TryGetValue(nStageID, out parts))
            {
                info.dictPart = parts;
            }
            return info;
        }

        /// <summary>
        /// Null when either the stage or the part is unknown.
        /// </summary>
        public PartInfo GetPartInfo(int nStageID, int nPartID)
        {
            Dictionary<int, PartInfo> parts;
            PartInfo part = null;
            if (m_dictPart.TryGetValue(nStageID, out parts))
            {
                parts.TryGetValue(nPartID, out part);
            }
            return part;
        }

        /// <summary>
        /// Fills dictPart with the parts of a stage (part id to part asset name).
        /// </summary>
        public void LoadStageInfo(int nStageID, string strPath, ref Dictionary<int, string> dictPart)
        {
            // dictPart is created even when the stage turns out to be unknown, so callers get a
            // non-null, possibly empty dictionary.
            if (dictPart == null)
            {
                dictPart = new Dictionary<int, string>();
            }
            Dictionary<int, PartInfo> parts;
            if (!m_dictPart.TryGetValue(nStageID, out parts))
            {
                return;
            }
            foreach (KeyValuePair<int, PartInfo> pair in parts)
            {
                // Entries already in dictPart are kept, not overwritten. Values are plain
                // concatenations, so strPath must carry its own separator: "Scenes/" with "Part01"
                // gives "Scenes/Part01".
                if (!dictPart.ContainsKey(pair.Key))
                {
                    dictPart.Add(pair.Key, strPath + pair.Value.strBaseAssetID);
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call by a linear scan, in table order; an unknown stage gives
        /// an empty list.
        /// </summary>
        List<ObjInfo> GetObjs(int nStageID, int nKind)
        {
            List<ObjInfo> result = new List<ObjInfo>();
            List<StageObjRow> list;
            if (m_dictObj.TryGetValue(nStageID, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].nKind == nKind)
                    {
                        result.Add(list[i]);
                    }
                }
            }
            return result;
        }

        public List<ObjInfo> GetJumpPoint(int nStageID)
        {
            return GetObjs(nStageID, ObjJumpPoint);
        }

        public List<ObjInfo> GetStageNpcInfo(int nStageID)
        {
            return GetObjs(nStageID, ObjNpc);
        }

        /// <summary>
        /// Template id of the object nPID placed on a stage; 0 when there is none.
        /// </summary>
        public int GetTempIDByStageIDANDPID(int nStageID, int nPID)
        {
            // Linear scan returning the first row with that object id; an unknown stage or id
            // gives 0.
            List<StageObjRow> list;
            if (m_dictObj.TryGetValue(nStageID, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].nObjID == nPID)
                    {
                        return list[i].nTemplateID;
                    }
                }
            }
            return 0;
        }

        public NamePositionInfo GetNamePositionInfo(int nStageID, string strName)
        {
            Dictionary<string, NamePositionInfo> dict;
            NamePositionInfo info = null;
            // The null check comes first because a Dictionary lookup with a null key throws.
            if (strName != null && m_dictNamePos.TryGetValue(nStageID, out dict))
            {
                dict.TryGetValue(strName, out info);
            }
            return info;
        }

        public DyBg_Data GetDynamicData(int nStageID)
        {
            DyBg_Data data;
            // Default value when the stage has no entry.
            m_dictDynamic.TryGetValue(nStageID, out data);
            return data;
        }

        /// <summary>
        /// Queues the templates of the monsters and objects of a stage part.
        /// </summary>
        public void PreLoad(int nStageID, int nPartID, IPreLoad load, eUseEnvir envir, MatchType matchType)
        {
            // Does nothing when the part is unknown or load is null.
            PartInfo part = GetPartInfo(nStageID, nPartID);
            if (part == null || load == null)
            {
                return;
            }
            EntityTempData templates = DataLayer.Instance.entityTempData;
            // Walks only the part's batches, which LoadGameData fills with kind 0 and kind 5 rows;
            // DictBroken and DictPit are not visited. Objects whose template id is not found are
            // skipped.
            foreach (StageBatch batch in part.dictStageBatch.Values)
            {
                foreach (ObjInfo obj in batch.dictEntityInfo.Values)
                {
                    EntityTplData tpl = templates.GetEntityTempByID(obj.nTemplateID);
                    if (tpl != null)
                    {
                        tpl.PreLoad(load, envir, matchType, false, false, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// How entities enter and leave through a door of a stage.
    /// </summary>
    public class DoorData : DataBase
    {
        /// <summary>
        /// Both dictionaries are keyed by Key(stage, door), not by the door id alone.
        /// </summary>
        private Dictionary<long, BornParam> m_dictEnter = new Dictionary<long, BornParam>();
        private Dictionary<long, BornParam> m_dictLeave = new Dictionary<long, BornParam>();

        static long Key(int nStageID, int nDoorID)
        {
            // The stage fills the high 32 bits and the door the low 32. Example: stage 3, door 5
            // gives 12884901893. Casting the door to uint first keeps a negative door id such as
            // -1 (0xFFFFFFFF) from sign-extending over the stage bits.
            return ((long)nStageID << 32) | (uint)nDoorID;
        }

        public BornParam GetDoorEnterParam(int nStageID, int nDoorID)
        {
            // Default value when that stage and door pair has no entry.
            BornParam param;
            m_dictEnter.TryGetValue(Key(nStageID, nDoorID), out param);
            return param;
        }

        public BornParam GetDoorLeaveParam(int nStageID, int nDoorID)
        {
            BornParam param;
            m_dictLeave.TryGetValue(Key(nStageID, nDoorID), out param);
            return param;
        }
    }

    /// <summary>
    /// PvE chapters (groups) and their copies, from the Group and Copy tables.
    /// </summary>
    public class PvmData : DataBase
    {
        public const int UIPVMChaptersNum = 10;
        /// <summary>
        /// Compared with a group's m_nType; groups of this type also go into m_tblGuildGroup.
        /// </summary>
        public const int GroupTypeGuild = 3;
        public const int GroupTypeLevelTeam = 4;
        public const int GroupTypeOfflinePk = 5;

        /// <summary>
        /// Guild-type groups in ascending group id, sharing the same objects stored in m_dictGroup.
        /// </summary>
        public List<TblGroupData> m_tblGuildGroup = new List<TblGroupData>();
        private Dictionary<int, TblGroupData> m_dictGroup = new Dictionary<int, TblGroupData>();

        /// <summary>
        /// When either table is missing, it returns after clearing, leaving both collections empty.
        /// Groups are walked in ascending id so m_tblGuildGroup comes out ordered, and every copy
        /// is scanned once per group.
        /// </summary>
        public override void LoadGameData()
        {
            m_dictGroup.Clear();
            m_tblGuildGroup.Clear();
            Dictionary<int, StrucCTblGroup> groups = tablemgr.Instance.g_oTblGroup.m_hTblGroup;
            Dictionary<int, StrucCTblCopy> copies = tablemgr.Instance.g_oTblCopy.m_hTblCopy;
            if (groups == null || copies == null)
            {
                return;
            }
            List<int> ids = new List<int>(groups.Keys);
            ids.Sort();
            foreach (int nGroupID in ids)
            {
                TblGroupData data = new TblGroupData();
                data.groupId = nGroupID;
                List<int> copyIds = new List<int>();
                foreach (StrucCTblCopy copy in copies.Values)
                {
                    if (copy.m_nGroupID == nGroupID)
                    {
                        copyIds.Add(copy.m_nID);
                    }
                }
                // Copies are ordered by id, not by table order; GetNextCopyId relies on this
                // order, and a group with no copies gets an empty array.
                copyIds.Sort();
                data.copyIds = copyIds.ToArray();
                data.rewards = ItemData.UnpackItemDatas(groups[nGroupID].m_strReward);
                data.elitrewards = ItemData.UnpackItemDatas(groups[nGroupID].m_strEliteReward);
                m_dictGroup.Add(nGroupID, data);
                if (groups[nGroupID].m_nType == GroupTypeGuild)
                {
                    m_tblGuildGroup.Add(data);
                }
            }
        }

        public void GetTblGroup(int nGroupID, ref TblGroupData data)
        {
            TblGroupData found;
            if (m_dictGroup.TryGetValue(nGroupID, out found))
            {
                // data is left as passed in when the group is unknown.
                data = found;
            }
        }

        /// <summary>
        /// Linear search over guild groups only; a group of any other type gives null even if it
        /// exists.
        /// </summary>
        public TblGroupData GetGuildTblGroupData(int nGroupID)
        {
            for (int i = 0; i < m_tblGuildGroup.Count; i++)
            {
                if (m_tblGuildGroup[i].groupId == nGroupID)
                {
                    return m_tblGuildGroup[i];
                }
            }
            return null;
        }

        public int GetGroupType(int nGroupID)
        {
            StrucCTblGroup group = tablemgr.Instance.g_oTblGroup.Get(nGroupID);
            return group != null ? group.m_nType : 0;
        }

        public void GetCopyIds(int nGroupID, out int[] copyIds)
        {
            TblGroupData data;
            // Hands back the cached array itself, so writing to it changes the group's data; an
            // unknown group gets a new empty array.
            copyIds = m_dictGroup.TryGetValue(nGroupID, out data) ? data.copyIds : new int[0];
        }

        public int GetTblCopyCountByGroupId(int nGroupID)
        {
            int[] ids;
            GetCopyIds(nGroupID, out ids);
            return ids.Length;
        }

        public int GetGuildGroupIdByCopyId(int nCopyID)
        {
            for (int i = 0; i < m_tblGuildGroup.Count; i++)
            {
                // The first guild group, in ascending id, that lists the copy wins; 0 when none
                // does.
                if (System.Array.IndexOf(m_tblGuildGroup[i].copyIds, nCopyID) >= 0)
                {
                    return m_tblGuildGroup[i].groupId;
                }
            }
            return 0;
        }

        /// <summary>
        /// The copy after nCopyID: the next of its group, else the first of the next group
        /// (nNextGroupID is set to it). 0 when it is the last.
        /// </summary>
        public int GetNextCopyId(int nGroupID, int nCopyID, ref int nNextGroupID)
        {
            int[] ids;
            GetCopyIds(nGroupID, out ids);
            // A copy not found in its group gives index -1 and falls through to the search of
            // later groups.
            int nIndex = System.Array.IndexOf(ids, nCopyID);
            if (nIndex >= 0 && nIndex + 1 < ids.Length)
            {
                nNextGroupID = nGroupID;
                return ids[nIndex + 1];
            }
            List<int> groups = new List<int>(m_dictGroup.Keys);
            groups.Sort();
            int nGroupIndex = groups.IndexOf(nGroupID);
            // An unknown nGroupID gives IndexOf -1, so i starts at 0 and the i >= 1 check skips
            // the loop, returning 0. Example: groups 1 [101, 102], 2 [201], 3 of another type
            // [301], 4 [401]; (1, 102) gives 201 with next group 2, and (2, 201) skips group 3 and
            // gives 401 with next group 4.
            for (int i = nGroupIndex + 1; i >= 1 && i < groups.Count; i++)
            {
                int[] next = m_dictGroup[groups[i]].copyIds;
                if (next.Length > 0 && GetGroupType(groups[i]) == GetGroupType(nGroupID))
                {
                    nNextGroupID = groups[i];
                    return next[0];
                }
            }
            // nNextGroupID keeps its incoming value when nothing follows.
            return 0;
        }

        /// <summary>
        /// Lowest group id whose type matches; 0 when none does. The type is read from the Group
        /// table on each check.
        /// </summary>
        int FirstGroupOfType(int nType)
        {
            List<int> groups = new List<int>(m_dictGroup.Keys);
            groups.Sort();
            foreach (int nGroupID in groups)
            {
                if (GetGroupType(nGroupID) == nType)
                {
                    return nGroupID;
                }
            }
            return 0;
        }

        public int GetLevelTeamGrounpID()
        {
            return FirstGroupOfType(GroupTypeLevelTeam);
        }

        public void GetOfflinePkCopyID(ref int nCopyID, ref int nGroupID)
        {
            int nGroup = FirstGroupOfType(GroupTypeOfflinePk);
            TblGroupData data;
            // Both refs stay as passed unless an offline PK group with at least one copy exists;
            // its lowest copy id is then chosen. A group id of 0 counts as not found.
            if (nGroup != 0 && m_dictGroup.TryGetValue(nGroup, out data) && data.copyIds.Length > 0)
            {
                nGroupID = nGroup;
                nCopyID = data.copyIds[0];
            }
        }
    }

    /// <summary>
    /// Entry parameters of PvE scenes by scene template id.
    /// </summary>
    public class GlobleData : DataBase
    {
        /// <summary>
        /// Keyed by nStageTempID; with duplicate ids the later row wins.
        /// </summary>
        private Dictionary<int, sPVMParamInfo> m_dictParam = new Dictionary<int, sPVMParamInfo>();

        public override void LoadGameData()
        {
            m_dictParam.Clear();
            foreach (sPVMParamInfo info in CitySceneData.Rows<sPVMParamInfo>("PVMParam"))
            {
                m_dictParam[info.nStageTempID] = info;
            }
        }

        public bool GetPVMParamInfoBySceneTempID(int nSceneTempID, ref sPVMParamInfo info)
        {
            sPVMParamInfo found;
            if (m_dictParam.TryGetValue(nSceneTempID, out found))
            {
                // info is only written on success and stays as passed when false is returned.
                info = found;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The entry of the stage that follows nSceneTempID in its copy (same group and copy, the
        /// next stage index); false when nSceneTempID is the copy's last stage.
        /// </summary>
        public bool GetNextPVMParamInfo(int nSceneTempID, ref sPVMParamInfo info)
        {
            sPVMParamInfo cur;
            if (!m_dictParam.TryGetValue(nSceneTempID, out cur))
                return false;
            // Linear scan of every entry. If several share the next index, the first one the
            // dictionary enumerates wins. Example: stage index 2 of group 1, copy 5 looks for
            // index 3 with group 1 and copy 5. Also false when nSceneTempID itself is unknown.
            foreach (sPVMParamInfo next in m_dictParam.Values)
            {
                if (next.nGroupTempID == cur.nGroupTempID && next.nCopyTempID == cur.nCopyTempID && next.nStageIndex == cur.nStageIndex + 1)
                {
                    info = next;
                    return true;
                }
            }
            return false;
        }
    }

    public partial class sPVMParamInfo
    {
        /// <summary>
        /// A new, empty parameter set.
        /// </summary>
        public static sPVMParamInfo Clear
        {
            // Builds a new instance on each read, so callers never share one.
            get { return new sPVMParamInfo(); }
        }
    }

    /// <summary>
    /// Scenes shown inside UI panels.
    /// </summary>
    public class UISceneData : DataBase
    {
        private Dictionary<int, UISceneUnitData> m_dictUnit = new Dictionary<int, UISceneUnitData>();

        public override void LoadGameData()
        {
            m_dictUnit.Clear();
            foreach (UISceneUnitData unit in CitySceneData.Rows<UISceneUnitData>("UIScene"))
            {
                // Keyed by id; the later of two duplicate rows wins.
                m_dictUnit[unit.id] = unit;
            }
        }

        public UISceneUnitData GetUnitDataById(int nID)
        {
            UISceneUnitData data;
            m_dictUnit.TryGetValue(nID, out data);
            // Default value for an unknown id.
            return data;
        }
    }

    public partial class UISceneUnitData
    {
        /// <summary>
        /// Key in UISceneData's dictionary.
        /// </summary>
        public int id;
    }

    /// <summary>
    /// Town NPC models: talk texts and actions.
    /// </summary>
    public class NpcModelData : DataBase
    {
        private Dictionary<int, NpcInfo> m_dictNpc = new Dictionary<int, NpcInfo>();

        public override void LoadGameData()
        {
            m_dictNpc.Clear();
            foreach (NpcInfo npc in CitySceneData.Rows<NpcInfo>("NpcModel"))
            {
                // Keyed by nID; duplicates keep the later row.
                m_dictNpc[npc.nID] = npc;
            }
        }

        public NpcInfo GetNpcInfo(int nID)
        {
            NpcInfo info;
            m_dictNpc.TryGetValue(nID, out info);
            return info;
        }
    }

    public partial class NpcInfo
    {
        /// <summary>
        /// Key in NpcModelData's dictionary.
        /// </summary>
        public int nID;
    }

    /// <summary>
    /// Where members of a free fight room stand.
    /// </summary>
    public class FreeFightData : DataBase
    {
        /// <summary>
        /// Camp 1 stands at player slot 1, camp 2 at player slot 2, anyone else watches.
        /// </summary>
        public GameModel.RoomPos GetPosByTypeCamp(MatchType eMatchType, int nCamp, int nRoomPos)
        {
            if (nCamp == 1)
            {
                return GameModel.RoomPos.RP_Player1;
            }
            if (nCamp == 2)
            {
                return GameModel.RoomPos.RP_Player2;
            }
            // Any other camp value, such as 0 or 3, falls through to the observer slot.
            return GameModel.RoomPos.RP_Ob;
        }
    }
}
