using System;
using System.Collections.Generic;
using JalreRia;
using System.IO;
using System.Text;

namespace GameData
{
    /// <summary>
    /// Run state shared by the data side and the game.
    /// </summary>
    public static class Config
    {
        public static GameStateType CurGameStateType = GameStateType.NotSet;
        public static bool bNeedSync = false;
        public static string DefaultRegionStr = "";
        public static string LanguageLower = "";
        public static bool m_bUseIxvovelLogin = false;
        public static string deviceModel = "";
        public static string deviceName = "";
        public static string deviceType = "";
        public static int processorFrequency = 0;
    }

    /// <summary>
    /// Reading and writing of data packs and value strings.
    /// </summary>
    public static class DataUtil
    {
        const byte TagNull = 0;
        const byte TagInt = 1;
        const byte TagFloat = 2;
        const byte TagString = 3;
        const byte TagBool = 4;
        const byte TagLong = 5;

        /// <summary>
        /// A string as a length (-1 for null) and its UTF-8 bytes.
        /// </summary>
        public static void Write(BinaryWriter bw, string str)
        {
            if (str == null)
            {
                bw.Write(-1);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            bw.Write(bytes.Length);
            bw.Write(bytes);
        }

        public static string ReadString(BinaryReader br)
        {
            int nLen = br.ReadInt32();
            if (nLen < 0)
            {
                return null;
            }
            return Encoding.UTF8.GetString(br.ReadBytes(nLen));
        }

        /// <summary>
        /// A parameter list: a count, then for each value a type tag and the value.
        /// </summary>
        public static object[] Read(BinaryReader br)
        {
            int nCount = br.ReadInt32();
            object[] values = new object[nCount];
            for (int i = 0; i < nCount; i++)
            {
                byte tag = br.ReadByte();
                switch (tag)
                {
                    case TagInt:
                        values[i] = br.ReadInt32();
                        break;
                    case TagFloat:
                        values[i] = br.ReadSingle();
                        break;
                    case TagString:
                        values[i] = ReadString(br);
                        break;
                    case TagBool:
                        values[i] = br.ReadBoolean();
                        break;
                    case TagLong:
                        values[i] = br.ReadInt64();
                        break;
                    default:
                        values[i] = null;
                        break;
                }
            }
            return values;
        }

        /// <summary>
        /// Writes a parameter list in the form Read reads.
        /// </summary>
        public static void Write(BinaryWriter bw, object[] values)
        {
            bw.Write(values == null ? 0 : values.Length);
            if (values == null)
            {
                return;
            }
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i];
                if (v is int)
                {
                    bw.Write(TagInt);
                    bw.Write((int)v);
                }
                else if (v is float)
                {
                    bw.Write(TagFloat);
                    bw.Write((float)v);
                }
                else if (v is string)
                {
                    bw.Write(TagString);
                    Write(bw, (string)v);
                }
                else if (v is bool)
                {
                    bw.Write(TagBool);
                    bw.Write((bool)v);
                }
                else if (v is long)
                {
                    bw.Write(TagLong);
                    bw.Write((long)v);
                }
                else
                {
                    bw.Write(TagNull);
                }
            }
        }

        /// <summary>
        /// "key;value|key;value" as pairs.
        /// </summary>
        public static List<DoubleIntClass> GetDoubleIntList(string str)
        {
            List<DoubleIntClass> list = new List<DoubleIntClass>();
            foreach (ItemDataStruct pair in ItemDataStruct.ParseReward(str))
            {
                list.Add(new DoubleIntClass(pair.nItemID, pair.nCount));
            }
            return list;
        }

        /// <summary>
        /// A count for display: 10000 and more as "1.2万".
        /// </summary>
        public static string NumberParseToString(int nValue)
        {
            if (Math.Abs(nValue) >= 10000)
            {
                return string.Format("{0:0.#}万", nValue / 10000f);
            }
            return nValue.ToString();
        }
    }

    /// <summary>
    /// Compares two objects rule by rule; the first rule that tells them apart decides.
    /// </summary>
    public class Sorter
    {
        private int m_nResult = 0;

        public void Clear()
        {
            m_nResult = 0;
        }

        /// <summary>
        /// Adds a rule comparing a and b, ascending or descending. Ignored once an earlier rule
        /// decided.
        /// </summary>
        public Sorter AddSortRule<T>(T a, T b, bool bAscending = true) where T : IComparable<T>
        {
            if (m_nResult == 0)
            {
                int nCompare = a.CompareTo(b);
                m_nResult = bAscending ? nCompare : -nCompare;
            }
            return this;
        }

        /// <summary>
        /// The result (below 0: first before second), and starts over.
        /// </summary>
        public int DoSort()
        {
            int nResult = m_nResult;
            m_nResult = 0;
            return nResult;
        }
    }

    public partial class GuideOneStepData
    {
        public List<int> canUseKeyList = new List<int>();

        public List<int> GetCanUseList()
        {
            return canUseKeyList;
        }
    }

    public partial class CDesignationInfo
    {
        public long endTime;

        /// <summary>
        /// True when a limited designation has run out.
        /// </summary>
        public bool IsEnd()
        {
            return timeType != DesignationTimeType.Infinite && endTime > 0 && endTime <= TimeUtil.TimeStamp;
        }
    }

    public partial class NpcInfo
    {
        public string strAssetID;

        public void PreLoad(IPreLoad load)
        {
            if (load != null && !string.IsNullOrEmpty(strAssetID))
            {
                load.AddPreLoadAsset(strAssetID);
            }
        }
    }

    public partial class SkillLevelBaseData
    {
        public Dictionary<string, BattleLogic.SAttackPower> dictAttackPower = new Dictionary<string, BattleLogic.SAttackPower>();

        /// <summary>
        /// The attack of a hit of the skill (null index: the first hit); default when none.
        /// </summary>
        public BattleLogic.SAttackPower GetAttackPower(string strIndex)
        {
            BattleLogic.SAttackPower power = default(BattleLogic.SAttackPower);
            if (strIndex == null)
            {
                foreach (BattleLogic.SAttackPower first in dictAttackPower.Values)
                {
                    return first;
                }
                return power;
            }
            dictAttackPower.TryGetValue(strIndex, out power);
            return power;
        }
    }

    /// <summary>
    /// The behaviours of an AI species by name.
    /// </summary>
    public class BehaviorSet : Dictionary<string, BehaviorData>
    {
    }

    public interface ITriggerCondition
    {
        bool CheckGuideCanTrigger(GuideSerialData data);

        GuideTriCheckData CheckData { get; set; }
    }

    public partial class BehaviorComboData
    {
        private int m_nComboIndex = 0;

        public void Reset()
        {
            m_nComboIndex = 0;
        }

        /// <summary>
        /// The next skill of the combo, 0 once the combo is done.
        /// </summary>
        public int GetCurComboSkillID()
        {
            if (comboList == null || m_nComboIndex >= comboList.Count)
            {
                return 0;
            }
            return comboList[m_nComboIndex++];
        }
    }

    public partial class AudioRandom
    {
        public List<AudioPropGroup> listGroup = new List<AudioPropGroup>();

        /// <summary>
        /// The groups the audio is picked from.
        /// </summary>
        public List<AudioPropGroup> GetRandomAudio()
        {
            return listGroup;
        }
    }

    public partial class DynamicSkillDataByLevel
    {
        public int m_nSkillID;
        public int m_nSkilllevel;
        public MatchType m_eMatchType;

        /// <summary>
        /// The damage data of a skill at a level, taken from the skill's level data.
        /// </summary>
        public DynamicSkillDataByLevel(int nSkillID, MatchType eMatchType, int nBreakLevel, int nLevel)
        {
            m_nSkillID = nSkillID;
            m_eMatchType = eMatchType;
            m_nSkilllevel = nLevel;
            SkillLevelBaseData levelData = DataLayer.Instance != null ? DataLayer.Instance.skillLevelTplata.GetSkillLevelBaseData(nSkillID, eMatchType) : null;
            if (levelData != null)
            {
                m_DamageByLevel = levelData.souBaseDamage;
            }
        }

        /// <summary>
        /// An attribute of the skill's damage at its level; 0 when the damage does not set it.
        /// </summary>
        public float GetDamageAttrById(int nAttrID)
        {
            SectionAttrValue value;
            if (m_DamageByLevel != null && m_DamageByLevel.dictAttr.TryGetValue(nAttrID, out value))
            {
                return value.fValue;
            }
            return 0f;
        }
    }
}
