/*
 * Holds a city entity's attributes in one AttrDict and derives its walk and run speeds from them.
 * PreloadPostInit copies the four base speed values of the entity's hero template into the
 * dictionary and then recomputes the speeds. Each base value is scaled by a clamped speed-change
 * attribute over that attribute's ratio base. Two subclasses add setup for functions and jump
 * points.
 */
using GameData;
using LSCommon;
using UnityEngine;

namespace JalreRia
{
    public class CityAttribute : CityEntityComponent
    {
        private LSVector runSpeed = new LSVector(200, 0, 100);
        private LSVector walkSpeed = new LSVector(100, 0, 50);
        public LSVector RunSpeed { get => runSpeed; set => runSpeed = value; }
        public LSVector WalkSpeed { get => walkSpeed; set => walkSpeed = value; }

        /// <summary>
        /// Every GetAttr and SetAttr call reads or writes this dictionary.
        /// </summary>
        public AttrDict final = new AttrDict();
        
        /// <summary>
        /// 传送门 专用
        /// </summary>
        private int m_jumpPointId ;

        public int JumpPointId
        {
            get => m_jumpPointId;
            set => m_jumpPointId = value;
        }
        
        private AttrExchangeData attrData {
            get {
                return GameData.DataLayer.Instance.attrExchangeData;
            }
        }

        public override void Init(object obj)
        {
            base.Init(obj);
        }

        public override void PreloadPostInit()
        {
            EntityTempData heroTempData = GameData.DataLayer.Instance.entityTempData;
            var heroConfig = heroTempData.GetheroTempData(Parent.TemplateID);
            // Without a template entry the base speed attributes keep the values the dictionary
            // already holds, and the speeds are still recomputed from them.
            if (heroConfig != null)
            {
                SetAttr(AttrID.PA_WALK_X, heroConfig.nBaseWalkSpeedX.SRC_Value);
                SetAttr(AttrID.PA_WALK_Z, heroConfig.nBaseWalkSpeedZ.SRC_Value);
                SetAttr(AttrID.PA_WALK_X_F, heroConfig.nWalkSpeedX.SRC_Value);
                SetAttr(AttrID.PA_WALK_Z_F, heroConfig.nWalkSpeedZ.SRC_Value);
            }

            MiscData miscData = GameData.DataLayer.Instance.miscData;
            RefreshFinal();
        }

        private void RefreshFinal()
        {
            FreshMoveSpeed();
        }

        private void FreshMoveSpeed()
        {
            int base_runSpeedX = (int) GetAttr(AttrID.PA_WALK_X);
            int base_runSpeedZ = (int) GetAttr(AttrID.PA_WALK_Z);
            int base_walkSpeedX = (int) GetAttr(AttrID.PA_WALK_X_F);
            int base_walkSpeedZ = (int) GetAttr(AttrID.PA_WALK_Z_F);

            int speed_change = (int)GetAttr(AttrID.PA_1254);
            if (speed_change > DataLayer.Instance.gameConfigData.m_nMoveSpeed_Lv_Max)
                speed_change = DataLayer.Instance.gameConfigData.m_nMoveSpeed_Lv_Max;
            if (speed_change < DataLayer.Instance.gameConfigData.m_nMoveSpeed_Lv_Min)
                speed_change = DataLayer.Instance.gameConfigData.m_nMoveSpeed_Lv_Min;

            // The ratio base must not be zero, or the integer division throws. Multiplying before
            // dividing keeps precision: with ratio 10000, change 2000 and base 100 the speed is
            // 100 * 12000 / 10000 = 120; with change -500 and base 150 it is 142, the .5 being
            // truncated.
            int ratio = attrData.GetAttrRatioBase(AttrID.PA_1254);
            walkSpeed.x = base_walkSpeedX * (ratio + speed_change) / ratio;
            walkSpeed.z = base_walkSpeedZ * (ratio + speed_change) / ratio;

            runSpeed.x = base_runSpeedX * (ratio + speed_change) / ratio;
            runSpeed.z = base_runSpeedZ * (ratio + speed_change) / ratio;

            ratio = attrData.GetAttrRatioBase(AttrID.PA_3254);
            // PA_3254 is stored as its own ratio base plus the same clamped change.
            final.OverwriteAttr(AttrID.PA_3254, ratio + speed_change);
        }

        public long GetAttr(AttrID attrID)
        {
            return GetAttr((int)attrID);
        }

        public long GetAttr(int attrID)
        {
            return final.GetAttr(attrID);
        }

        public void SetAttr(AttrID attrID, long deltaValue)
        {
            SetAttr((int)attrID, deltaValue);
        }

        /// <summary>
        /// The value replaces the stored entry; it is not added to it.
        /// </summary>
        public void SetAttr(int attrID, long deltaValue)
        {
            final.OverwriteAttr(attrID, deltaValue);
        }

        public override void Destroy()
        {
        }

        public override void Update()
        {
        }
    }

    public class CityFunctionAttribute : CityAttribute
    {
        public void InitFromFunction(CitySceneNpcInfo info)
        {
          
        }
    }

    public class CityJumpPointAttribute : CityAttribute
    {
        public int doorId;

        public void InitFromJumpPoint(CitySceneDoorInfo info)
        {
           // info must not be null; only its id is kept.
           doorId = info.nId;
        }
    }
}
