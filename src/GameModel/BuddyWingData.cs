/*
 * Holds one wing's state and works out its attributes and fight value from a wing template.
 * Instances come from AddData, either from a server WingInfo or from a bare template ID. Both
 * paths end in UpdateItemData, which loads tplData and then runs CalculateAttrAndFight. UpdateInfo
 * refreshes the server fields without reloading the template, while UpdateWingInfo switches to
 * another template. CanTrain and GetConsumeItemList read star and improve templates through the
 * shared wingData table and store them in the two private template fields, so each call overwrites
 * what the other left there.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameData;

namespace GameModel
{
    public class BuddyWingData : ItemData
    {
        #region Property
        //伙伴进阶
        public int nLevel = 0;

        //伙伴升星
        public int nStarLevel = 0;

        /// <summary>
        /// Template for m_nItemID. Every attribute calculation reads its base, star and improve
        /// lists, so it must be loaded before CalculateAttr runs.
        /// </summary>
        public WingTemplateData tplData = null;
        /// <summary>
        /// ID of the buddy wearing this wing. WingModel treats any value above 0 as worn and keys
        /// its worn lookup by this ID.
        /// </summary>
        public long entityID = 0;
        public int energy = 0;
        public int nHide = 0;
        /// <summary>
        /// Summed attribute values by attribute ID, rebuilt from scratch by CalculateAttr.
        /// CalculateFight also stores the fight value here under ATTR_INDEX_EQUIP_FIGHTING.
        /// </summary>
        public Dictionary<int, double> attrDict = new Dictionary<int, double>();
        /// <summary>
        /// Attribute IDs in first-seen order, with no duplicates: base list first, then star, then
        /// improve.
        /// </summary>
        public List<int> attrIDList = new List<int>();
        #endregion

        #region Method

        public static void AddData(protocol.WingInfo info, out BuddyWingData data)
        {
            data = new BuddyWingData();
            data.m_nItemID = info.template_id;

            //进度
            data.nLevel = info.improve_level;
            //伙伴升星
            data.nStarLevel = info.star_level;
            data.guid = info.id;
            data.entityID = info.buddy_id;
            data.energy = info.energy;
            data.nHide = info.hide;

            data.UpdateItemData();
        }

        /// <summary>
        /// Builds a wing that has no server record: level 1, star 0, no owner and guid 0. The
        /// improve bonus uses (nLevel - 1) and the star bonus uses nStarLevel, so both start at
        /// zero.
        /// </summary>
        public static void AddData(int itemID, out BuddyWingData data)
        {
            data = new BuddyWingData();
            data.m_nItemID = itemID;

            //进度
            data.nLevel = 1;
            //伙伴升星
            data.nStarLevel = 0;
            data.guid = 0;
            data.entityID = 0;
            data.energy = 0;
            data.nHide = 0;

            data.UpdateItemData();
        }

        public void UpdateWingInfo(int wingID)
        {
            this.m_nItemID = wingID;
            this.UpdateItemData();
        }

        /// <summary>
        /// Leaves m_nItemID and tplData as they are, so the recalculation uses the current template
        /// with the new level and star values.
        /// </summary>
        public void UpdateInfo(protocol.WingInfo info)
        {
            this.guid = info.id;
            this.entityID = info.buddy_id;
            this.nLevel = info.improve_level;
            this.nStarLevel = info.star_level;
            this.energy = info.energy;
            this.nHide = info.hide;

            CalculateAttrAndFight();
        }

        /// <summary>
        /// Loads tplData only for a positive item ID. Otherwise it logs and goes on to recalculate
        /// with whatever tplData already holds.
        /// </summary>
        public override void UpdateItemData(bool isPvp = false)
        {
            if (m_nItemID > 0)
            {
                base.UpdateItemData(isPvp);

                tplData = wingData.GetWingTplData(m_nItemID);
            }
            else
            {
                Debug.LogError("Please check the value of m_nItemID");
            }

            CalculateAttrAndFight();
        }

        /// <summary>
        /// Order matters: CalculateFight reads attrDict, which CalculateAttr has just rebuilt.
        /// </summary>
        public void CalculateAttrAndFight()
        {
            this.CalculateAttr();
            this.CalculateFight();
        }

        /// <summary>
        /// Clearing first stops repeated calls from stacking bonuses. Base values are set as they
        /// are, and a later base entry with the same key replaces an earlier one. Star and improve
        /// entries are then added on top.
        /// </summary>
        private void CalculateAttr()
        {
            this.attrDict.Clear();
            this.attrIDList.Clear();

            int attrID = 0;
            double attrValue = 0d;

            //Base
            for (int i = 0; i < this.tplData.baseAttrList.Count; i++)
            {
                this.attrDict[this.tplData.baseAttrList[i].nKey] = this.tplData.baseAttrList[i].nValue;
                if (!this.attrIDList.Contains(this.tplData.baseAttrList[i].nKey))
                {
                    this.attrIDList.Add(this.tplData.baseAttrList[i].nKey);
                }
            }

            //Star
            //每级加成配置表中的的1%
            for (int i = 0; i < this.tplData.starAttrList.Count; i++)
            {
                attrID = this.tplData.starAttrList[i].nKey;
                // The star bonus is 1% of the table value per star, computed in float before
                // widening to double. For example, nValue 200 at nStarLevel 3 gives 200 * 0.01 * 3
                // = 6.
                attrValue = this.tplData.starAttrList[i].nValue * 0.01f * this.nStarLevel;

                if (this.attrDict.ContainsKey(attrID))
                {
                    this.attrDict[attrID] += attrValue;
                }
                else
                {
                    this.attrDict[attrID] = attrValue;
                }

                if (!this.attrIDList.Contains(attrID))
                {
                    this.attrIDList.Add(attrID);
                }
            }

            //Imporve
            //每级加成配置表中的的1%
            for (int i = 0; i < this.tplData.improveAttrList.Count; i++)
            {
                attrID = this.tplData.improveAttrList[i].nKey;
                // Level 1 gives no improve bonus. For example, nValue 500 at nLevel 4 gives 500 *
                // 0.01 * 3 = 15.
                attrValue = this.tplData.improveAttrList[i].nValue * 0.01f * (this.nLevel - 1);

                if (this.attrDict.ContainsKey(attrID))
                {
                    this.attrDict[attrID] += attrValue;
                }
                else
                {
                    this.attrDict[attrID] = attrValue;
                }

                if (!this.attrIDList.Contains(attrID))
                {
                    this.attrIDList.Add(attrID);
                }
            }
        }

        /// <summary>
        /// Returns 0 for an attribute the wing doesn't have, since TryGetValue leaves value at its
        /// default on a miss.
        /// </summary>
        public double GetAttr(int attrID)
        {
            double value = 0d;
            attrDict.TryGetValue(attrID, out value);
            return value;
        }

        /// <summary>
        /// Previews one attribute at any star and level without touching attrDict. It takes only
        /// the first entry with the ID in each list and truncates the sum. For example, base 100,
        /// improve 500 at level 3 (+10) and star 200 at star 2 (+4) give 114.
        /// </summary>
        public int GetAttrValue(int attrID, int starLevel, int level)
        {
            double attrVal = 0f;
            for (int i = 0; i < this.tplData.baseAttrList.Count; i++)
            {
                if (this.tplData.baseAttrList[i].nKey == attrID)
                {
                    attrVal = this.tplData.baseAttrList[i].nValue;
                    break;
                }
            }

            //Level
            for (int i = 0; i < this.tplData.improveAttrList.Count; i++)
            {
                if (this.tplData.improveAttrList[i].nKey == attrID)
                {
                    attrVal += this.tplData.improveAttrList[i].nValue * 0.01f * (level - 1);
                    break;
                }
            }

            //Star
            for (int i = 0; i < this.tplData.starAttrList.Count; i++)
            {
                if (this.tplData.starAttrList[i].nKey == attrID)
                {
                    attrVal += this.tplData.starAttrList[i].nValue * 0.01f * starLevel;
                    break;
                }
            }

            return (int)attrVal;
        }

        /// <summary>
        /// True when the wing is at or above its max level and its star-based show level meets the
        /// requirement of the current improve template. CanTrain's first branch uses the same test.
        /// </summary>
        public bool ImproveMax()
        {
            bool isTop = false;

            //获取翅膀评级
            //当前评级开放了的显示等级
            int showLev = wingData.GetWingShowLevel(tplData.nQuality, nStarLevel);
            WingImproveTemplateData improveData = wingData.GetWingImproveTplData(tplData.nQuality, nLevel);
            int needStarLev = improveData.nNeedStarLevel;
            isTop = nLevel >= tplData.nMaxLevel && showLev >= needStarLev;
            return isTop;
        }

        /// <summary>
        /// Only base-range attributes with a positive value and a positive fight ratio count. Each
        /// value is truncated before the ratio is applied, and the product is truncated again. For
        /// example, 6.9 with ratio 2.5 gives 6 * 2.5 = 15.
        /// </summary>
        private void CalculateFight()
        {
            AttrID attrID;
            double attrValue;
            double fightRatio;

            int fight = 0;
            foreach (KeyValuePair<int, double> pair in attrDict)
            {
                attrID = (AttrID)pair.Key;

                if (attrID < AttrID.INDEX_ATTR_BASE_BEGIN ||
                    attrID >= AttrID.INDEX_ATTR_BASE_END)
                    continue;

                //属性点数
                attrValue = pair.Value;
                if (attrValue <= 0.0f)
                    continue;

                //更新属性战力比，这个属性对战力有影响
                fightRatio = attrData.GetEquipFightRatio(attrID);
                if (fightRatio <= 0.0f)
                    continue;

                fight += (int)((int)attrValue * fightRatio);
            }

            // Written into attrDict after the loop, so this entry is not itself counted. The next
            // CalculateAttr clears it again.
            attrDict[(int)AttrID.ATTR_INDEX_EQUIP_FIGHTING] = fight;
        }
        #endregion

        #region 进阶
        private WingImproveTemplateData wingImproveTplData = null;
        private WingStarTemlateData wingStarTplData = null;
		/// <summary>
		/// Three cases. A fully trained wing returns false. If the show level already meets the
		/// improve requirement, an improve is possible only when the bag holds every consume item
		/// in the needed amount. Otherwise the next step is a star-up, possible when stored energy
		/// plus the bag count of the energy item reaches nUpEnergy.
		/// </summary>
		public bool CanTrain()
        {
            int showLev = wingData.GetWingShowLevel(tplData.nQuality, nStarLevel);
            wingStarTplData = wingData.GetWingStarTplData(tplData.nQuality, nStarLevel);//翅膀升星
            wingImproveTplData = wingData.GetWingImproveTplData(tplData.nQuality, nLevel);//翅膀进阶
            int needStarLev = wingImproveTplData.nNeedStarLevel;
            if (nLevel >= tplData.nMaxLevel && showLev >= needStarLev)
            {
                return false;
            }

            else if (showLev >= wingImproveTplData.nNeedStarLevel)
            {
                for (int i = 0; i < wingImproveTplData.consumeList.Count; i++)
                {
                    if (wingImproveTplData.consumeList[i].nValue > bagModel.GetBagItemNum(wingImproveTplData.consumeList[i].nKey))
                    {
                        return false;
                    }
                }

                return true;
            }

            else 
            {
                // For example, energy 30, 50 energy items in the bag and nUpEnergy 80 give 80 >=
                // 80, so the result is true.
                if (energy + bagModel.GetBagItemNum(wingStarTplData.consumeEnergy.nKey) >= wingStarTplData.nUpEnergy)
                {
                    return true;
                }

                return false;
            }

        }

        //Return - Consume Item Info
        public List<DoubleIntClass> GetConsumeItemList()
        {
            // Adds up what the wing's stars and improve levels cost and scales each total by a
            // percentage from miscData. Improve items come first in the list, and the star energy
            // item, if any, comes last.
            List<DoubleIntClass> consumeList = new List<DoubleIntClass>();
            // One accumulator is reused across every star level. Its nKey ends up as the energy
            // item ID of the last star template that has one.
            DoubleIntClass consumeData = new DoubleIntClass();

            //星级消耗
            for (int i = 0; i < nStarLevel; i++)
            {
                // This also overwrites the wingStarTplData field that CanTrain uses.
                this.wingStarTplData = wingData.GetWingStarTplData(tplData.nQuality, i);
                if (wingStarTplData != null
                    && wingStarTplData.consumeEnergy.nKey > 0)
                {
                    consumeData.nKey = wingStarTplData.consumeEnergy.nKey;
                    consumeData.nValue += wingStarTplData.nUpEnergy;
                }
            }

            // Adds the wing's stored energy, using the template the loop above left in the field
            // (star nStarLevel - 1). When nStarLevel is 0, it uses the field's earlier value.
            if (wingStarTplData != null
                && wingStarTplData.consumeEnergy.nKey > 0)
            {
                consumeData.nKey = wingStarTplData.consumeEnergy.nKey;
                consumeData.nValue += energy;
            }

            // For example, nUpEnergy 10 and 20 for stars 0 and 1, energy 5 and a percentage of 50
            // give (30 + 5) * 0.5 = 17.5, truncated to 17.
            consumeData.nValue = (int)(consumeData.nValue * (miscData._wingStarRecyclePrecent / 100.0f));

            //进阶消耗
            Dictionary<int, int> improveConsume = new Dictionary<int, int>();
            // Level 1 is the starting level, so improve costs are summed for levels 1 to nLevel -
            // 1 and merged per item ID.
            for (int i = 1; i < nLevel; i++)
            {
                wingImproveTplData = wingData.GetWingImproveTplData(tplData.nQuality, i);
                for (int j = 0; j < wingImproveTplData.consumeList.Count; j++)
                {
                    if (improveConsume.ContainsKey(wingImproveTplData.consumeList[j].nKey))
                    {
                        improveConsume[wingImproveTplData.consumeList[j].nKey] += wingImproveTplData.consumeList[j].nValue;
                    }
                    else 
                    {
                        improveConsume[wingImproveTplData.consumeList[j].nKey] = wingImproveTplData.consumeList[j].nValue;
                    }

                }
            }

            var e = improveConsume.GetEnumerator();
            while (e.MoveNext())
            {
                DoubleIntClass consume = new DoubleIntClass();
                consume.nKey = e.Current.Key;
                // Each merged item total is scaled and truncated. For example, 15 of an item at
                // 60% gives 9.
                consume.nValue = (int)(e.Current.Value * (miscData._wingImproveRecyclePrent / 100.0f));
                consumeList.Add(consume);
            }




            // The energy entry is left out when no star template carried an energy item ID.
            if (consumeData.nKey > 0)
            {
                DoubleIntClass dd = new DoubleIntClass();
                dd.nKey = consumeData.nKey;
                dd.nValue = consumeData.nValue;
                consumeList.Add(dd);
            }

            return consumeList;
        }

        #endregion

        #region Table
        private MiscData miscData
        {
            get { return DataLayer.Instance.miscData; }
        }
        private WingData wingData
        {
            get { return DataLayer.Instance.wingData; }
        }
        private BagModelData m_dataBagModel = null;
        /// <summary>
        /// Caches the bag model on the first non-null read. While ModelLayer returns null, it keeps
        /// asking.
        /// </summary>
        private BagModelData bagModel
        {
            get
            {
                if (m_dataBagModel == null)
                    m_dataBagModel = ModelLayer.Instance.bagModel;
                return m_dataBagModel;
            }
        }

        private AttrExchangeData attrData
        {
            get { return DataLayer.Instance.attrExchangeData; }
        }
        #endregion
    }

}
