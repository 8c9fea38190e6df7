/*
 * Overrides every collision-box visual hook of LSCollisionVisual (registration, unregistration,
 * per-layer and global show or hide, attack and hit box toggling, and per-update work), each with
 * an empty body, so none of them changes anything on screen. InstanceCube builds a Unity primitive
 * cube named after the box's owner and passes it to SetTransform, which is also empty, so the cube
 * keeps Unity's default position, rotation and scale.
 */
using AIBehaviac;
using GameData;
using ZLSkill;
using AbstractVisual;
using BattleLogic;
using UnityEngine;

using System.Collections.Generic;


namespace BattleVisual
{
    class CLSCollisionVisual : LSCollisionVisual
    {
        #region 变量
        /// <summary>
        /// Links each logic box to its cube, keyed by LSBox's own Equals and GetHashCode.
        /// </summary>
        private Dictionary<LSBox, GameObject> dictBoxCube = new Dictionary<LSBox, GameObject>();

        //是否可以显示碰撞盒
        private bool isCanShow = false;
        private Vector3 vecCache = new Vector3(Mathf.PI, 0, Mathf.PI);

        #endregion 变量

        #region 注册碰撞盒回调 virtual
        public override void OnBoxRegisted(LSBox box, LSCollideBoxType type)
        {

        }
        #endregion

        #region 碰撞盒被反注册 virtual

        public override void OnBoxUnregisterd(LSBox box)
        {
            
        }
        #endregion 碰撞盒被反注册

        #region 设置碰撞框显示与隐藏
        public override void SetBoxShowOrHideByLayer(LSBox box, bool show)
        {
            
        }
        #endregion 设置碰撞框显示与隐藏

        #region 所有碰撞框显示或者隐藏 virtual

        public override void SetBoxShowOrHide(bool show)
        {
            
        }
        #endregion 所有碰撞框显示或者隐藏

        #region 碰撞框攻击盒和受击盒切换显示或台藏 virtual

        public override void OnShowOrHideBox(LSBox box, bool show)
        {
            
        }

        #endregion 碰撞框攻击盒和受击盒切换显示或台藏

        #region 物理移动时 virtual

        public override void Update()
        {

        }

        #endregion

        #region 创建碰撞盒

        

        private GameObject InstanceCube(LSBox box, LSCollideBoxType type)
        {
            // CreatePrimitive places the new cube in the active scene with a collider already
            // attached.
            GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.name = box.ownerName;
            SetTransform(cube, box);

            return cube;
        }

        public void SetTransform(GameObject cube, LSBox box)
        {
            
        }
        #endregion 创建碰撞盒
    }
}
