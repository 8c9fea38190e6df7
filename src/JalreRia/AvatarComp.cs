/*
 * Controls the look of one character model in a Unity scene: it finds the model's bones and attach
 * points, attaches weapons either as linked child objects or by re-skinning a skin_weapon mesh
 * onto the character's bones, and swaps textures, fashion outfits, weapon effects and a wing.
 * Requests store the wanted asset ids in fields, use assets that AssetManager already has cached,
 * and queue the rest for loading; OnWingLoadOK, PreLoadWeaponOK and OnAvatarLoadOK later read
 * those same fields and finish the work. Weapon sets, effects and textures are cached by asset id
 * so switching back reuses instances. Visible changes are announced through ProcessMsg.
 */
using UnityEngine;
using System.Collections.Generic;
using GameData;
using System;
using GameModel;
using System.Text;

namespace JalreRia
{
    /// <summary>
    /// Avatar component for one character. It relies on members inherited from AvatarBase (m_trunk,
    /// m_trans, m_mainTrans, m_Parent, m_listRender, m_listParticleRender, m_propertyBlock,
    /// m_vecPos), which every method here reads or fills, so those must be in place before any
    /// wing, weapon or avatar call.
    /// </summary>
    public class AvatarComp : AvatarBase
    {
        #region property

        /// <summary>
        /// Message ids passed to ProcessMsg on m_trunk or m_Parent after a stand, a wing change, a
        /// field skill effect change and a model change.
        /// </summary>
        const int MSG_STAND = 580;
        const int MSG_WING_CHANGED = 584;
        const int MSG_CHANGE_FIELD_SKILL_EFFECT = 65567;
        const int MSG_MODEL_CHANGED = 268435518;

        /// <summary>
        /// Point index to the transform of the object attached there. InitPointLink only adds a key
        /// the first time, so the first object linked to a point stays recorded; ShowFashionWeapon
        /// clears and refills the map, and ReplacePointTrans redirects entries when a linked object
        /// is replaced.
        /// </summary>
        Dictionary<int, Transform> m_dictPointTrans = new Dictionary<int, Transform>();
        /// <summary>
        /// Point index to the transform currently held at that point. Unlike m_dictPointTrans it is
        /// overwritten on every link, and WeaponHandChange moves entries from one key to another.
        /// </summary>
        Dictionary<int, Transform> m_dictAttachPointTrans = new Dictionary<int, Transform>();
        /// <summary>
        /// Point index to the dummy transform found from AvatarDefine.partBoneNameList for every
        /// index in the weapon range. An entry can hold null when the model lacks that path, and
        /// most readers stop or return when they meet one. It is filled with Add, so it must be
        /// empty before InitOrigAvatar runs.
        /// </summary>
        Dictionary<int, Transform> m_dictDumPointTrans = new Dictionary<int, Transform>();
        /// <summary>
        /// Base body part found at the MODEL_BASE path; every skin, texture and colour change of
        /// the body is applied to it.
        /// </summary>
        GameObject m_partBase = null;
        /// <summary>
        /// Face part found at the MODEL_HEAD path; stays null when the model has none, and face
        /// textures are then skipped.
        /// </summary>
        GameObject m_objFace = null;
        /// <summary>
        /// Main texture of the original skinned weapon at each point, stored the first time the
        /// point is skinned, so SetWeaponModel can put the original look back when no replacement
        /// texture applies.
        /// </summary>
        Dictionary<int, Texture> m_dictPointBaseTexture = new Dictionary<int, Texture>(); //key,point

        /// <summary>
        /// Every descendant transform of the model by name, inactive ones included; skinned weapon
        /// and body meshes look up their bones here by name. It is filled with Add, so two
        /// descendants with the same name throw ArgumentException.
        /// </summary>
        Dictionary<string, Transform> m_dictBonesTrans = new Dictionary<string, Transform>();
        Vector3 eulerAngles = Vector3.zero;
        Vector3 position = Vector3.zero;
        /// <summary>
        /// Pose of m_mainTrans captured when the original avatar is initialised; Reset zeroes them.
        /// </summary>
        Vector3 lastEulerAngles = Vector3.zero;
        Vector3 lastPosition = Vector3.zero;
        bool bTrailActive = false;
        /// <summary>
        /// Row of AvatarDefine.partBoneNameList for this model type, copied from m_trunk in
        /// InitOrigAvatar; every bone and dummy path lookup in this class depends on it.
        /// </summary>
        int m_nAvatarType = 0;
        bool bActiveArrow;
        /// <summary>
        /// Arrow object created on first use by SetActiveArrow; Update keeps it above the character
        /// while bActiveArrow is true.
        /// </summary>
        Transform arrowTrans;
        float m_fMaxFadeLastTime = 1f;
        float m_fCurFadeLastTime = 0f;
        /// <summary>
        /// Materials and layers saved by MakeWhite, index-aligned with m_listRender, so each
        /// renderer can get its own back when whitening is switched off.
        /// </summary>
        Material[] _originalMaterial = null;
        int[] _originalLayer = null;
        /// <summary>
        /// Material that MakeWhite puts on every renderer.
        /// </summary>
        Material WhiteMaterial = null;

        /// <summary>
        /// Avatar requested by ChangeAvatar or ChangeAvatarForShow and waiting for its assets.
        /// OnAvatarLoadOK applies it, moves it to m_NowAvatar and clears it, so a non-null value
        /// means a change is still pending.
        /// </summary>
        GameData.AvatarTemplate m_ChangingAvatar = null;
        AvatarData m_AvatarData = null;
        /// <summary>
        /// Avatar last applied by OnAvatarLoadOK; its template id selects the fashion weapon paths
        /// and fashion effects, and OnDumPointChange uses it to keep paths up to date.
        /// </summary>
        GameData.AvatarTemplate m_NowAvatar = null;
        /// <summary>
        /// Construction parameter; InitOrigAvatar reads its tpltData as HeroTplData to find weapon
        /// points, textures and the default avatar.
        /// </summary>
        sEntityConstructionParam param = null;

        /// <summary>
        /// Child names that mark where trail effects attach on a weapon. With two effect assets the
        /// first goes under _01 and the second under _02; with one asset any name containing
        /// Dummy_WeaponTrail is used.
        /// </summary>
        static string DummyWeaponTrail01 = "Dummy_WeaponTrail_01";
        static string DummyWeaponTrail02 = "Dummy_WeaponTrail_02";
        /// <summary>
        /// Cache of replacement weapon sets: main weapon asset id to a map of point index to
        /// instantiated weapon, so switching back to an asset reuses the instances.
        /// </summary>
        Dictionary<string, Dictionary<int, GameObject>> m_dictWeaponRes = new Dictionary<string, Dictionary<int, GameObject>>();
        /// <summary>
        /// Weapon set now in use. It can be the very same dictionary as m_basicWeapon or
        /// m_fashionWeapon, and several checks compare it to them by reference to tell which kind
        /// of weapon is shown.
        /// </summary>
        Dictionary<int, GameObject> m_curWeapon = new Dictionary<int, GameObject>();
        /// <summary>
        /// Character's own weapons by point, built by InitModelPoint. While it is null, every
        /// ChangeWeapon variant and ChangeWeaponTexture and ChangeWeaponEffect log an error and
        /// return.
        /// </summary>
        Dictionary<int, GameObject> m_basicWeapon = null;
        /// <summary>
        /// Point indices parsed from the hero template's modelBasicWeaponPoint; SetWeaponModel only
        /// attaches weapons at these points.
        /// </summary>
        List<int> m_nBasicWeaponPoint = null;
        Dictionary<int, GameObject> m_fashionWeapon = new Dictionary<int, GameObject>();
        /// <summary>
        /// Main asset id of the replacement weapon in use, or null while the character's own or
        /// fashion weapon is shown; CheckFashionWeapon does nothing while it is set.
        /// </summary>
        string m_curWeaponMainAsset = null;
        /// <summary>
        /// Point index to weapon asset id for the replacement weapon, parsed by GetWeaponAssetDic;
        /// PreLoadWeaponOK instantiates one weapon per entry.
        /// </summary>
        Dictionary<int, string> m_curWeaponMainAssetDic = new Dictionary<int, string>();
        /// <summary>
        /// Loader on which uncached weapon models, textures and effects are queued; when it is null
        /// such assets are simply not requested.
        /// </summary>
        WeaponLoad m_weaponLoad = null;
        /// <summary>
        /// Dungeon item whose weapon is in use; RestoreWeapon sends its ability ids to the parent
        /// and clears it.
        /// </summary>
        GameData.BattleCopyItem m_curRelicWeapon = null;

        /// <summary>
        /// True only while ResumeShapeShifting runs Init; InitPointLink then destroys the object it
        /// has just linked and InitPointSkin skips rebuilding the skinned mesh.
        /// </summary>
        bool bResumeShapeShifting = false;
        BuddyWingData m_wingData = null;
        public BuddyWingData wingData
        {
            get
            {
                return m_wingData;
            }
            set
            {
                m_wingData = value;
            }
        }
        GameObject m_curWingObj = null;                         //当前的武翼模型对象
        Color m_curWingColor;                                   //当前武翼上掉下来的碎片的颜色
        /// <summary>
        /// Asset cache used by the wing code; weapon and avatar code read from
        /// AssetManager.globalAssetManager or the world's AssetLayer manager instead.
        /// </summary>
        AssetManager m_assetManager = null;
        string m_curAssetID = null;                             //当前武翼模型的Asset的路径
        /// <summary>
        /// Wing fragment effect instances. SetWingPoint attaches the first two to the two paths in
        /// the wing template's effectPathList, so CheckEffectAsset and OnWingLoadOK create them in
        /// pairs.
        /// </summary>
        List<GameObject> m_curEffectObjList = new List<GameObject>();
        string m_curEffectAssetID = null;                       //当前碎片特效的Asset的路径
        /// <summary>
        /// Effect asset id chosen by the last CheckWing for the current improve level; OnWingLoadOK
        /// compares it with m_curEffectAssetID to know whether the effect still has to be created.
        /// </summary>
        string m_tempEffectAssetID = null;

        /// <summary>
        /// Cache of weapon effects: effect asset id to point index to the effect instances attached
        /// to that point's weapon.
        /// </summary>
        Dictionary<string, Dictionary<int, List<GameObject>>> m_dictWeaponEffect = new Dictionary<string, Dictionary<int, List<GameObject>>>();
        /// <summary>
        /// Effect instances of m_curGodWeaponEffectAsset for the weapon set now shown;
        /// ChangeWeaponEffect hides them before switching and UseMainWeapon hides them on return to
        /// the own weapon.
        /// </summary>
        Dictionary<int, List<GameObject>> m_curGodWeaponEffect = null;
        /// <summary>
        /// Replacement weapon textures by asset id, filled by PreLoadWeaponOK and read by
        /// ChangeWeaponTexture, SetWeaponModel and InitPointSkin.
        /// </summary>
        Dictionary<string, Texture> m_dictWeaponTexture = new Dictionary<string, Texture>();
        Texture m_curGodWeaponTexture = null;
        string m_curGodWeaponTextureAsset = null;
        /// <summary>
        /// Effect asset ids set by ChangeWeaponEffect; the second one is non-null only when the
        /// effect string held a '|'.
        /// </summary>
        string m_curGodWeaponEffectAsset = null;
        string m_curGodWeaponEffectAsset2 = null;
        /// <summary>
        /// Effect objects that belong to the character's own weapon model; the artifact
        /// ChangeWeapon hides them and UseMainWeapon shows them again.
        /// </summary>
        List<GameObject> baseWeaponEffectList = null;
        /// <summary>
        /// Effect instances of m_curGodWeaponEffectAsset2, attached under Dummy_WeaponTrail_02
        /// dummies.
        /// </summary>
        Dictionary<int, List<GameObject>> m_curGodWeaponEffect2 = null;

        AttributeComp m_attrComp = null;
        /// <summary>
        /// Preload component that wing assets are queued on; when it is null CheckWing leaves the
        /// wing as it is.
        /// </summary>
        PreloadComp m_preLoadCop = null;
        
       /// <summary>
       /// Source of worn and owned wing data for GetSelfWingData and SetWingData.
       /// </summary>
       WingModel m_wingModel = null;
       /// <summary>
       /// Wing template chosen by the last CheckWing; SetWingPoint reads its effect paths.
       /// </summary>
       WingTemplateData wingTplData = null;

        /// <summary>
        /// Avatar template id to the paths, relative to m_trans, of the weapon objects attached for
        /// that avatar. Skinned weapons are recorded by the path of their skin_weapon holder.
        /// ShowFashionWeapon finds the objects again through these paths.
        /// </summary>
        Dictionary<int, List<string>> m_dicWeaponPath = new Dictionary<int, List<string>>();
        /// <summary>
        /// Avatar template id to the resource id of each skinned path in m_dicWeaponPath, in the
        /// same order; every key in m_dicWeaponPath needs an entry here because ShowFashionWeapon
        /// reads both.
        /// </summary>
        Dictionary<int, List<string>> m_dicSkinWeapon = new Dictionary<int, List<string>>();
        /// <summary>
        /// Fashion effect instances per avatar template id, built once by ChangeFashionEffect and
        /// then only shown or hidden.
        /// </summary>
        Dictionary<int, List<GameObject>> m_dicFashionEffect = new Dictionary<int, List<GameObject>>();

        /// <summary>
        /// Artifact weapon data from the last artifact ChangeWeapon call, stored even when null.
        /// </summary>
        Tableload.StrucCTblArtifactBuddy m_curGodWeaponData = null;

        /// <summary>
        /// Raised by CheckEffectAsset or CheckWingAsset when an asset had to be queued, so
        /// CheckWing starts the preload once after both checks.
        /// </summary>
        bool bActivePreLoadWing = false;
        /// <summary>
        /// Wing template id and hide flag from the last CheckWing; OnWingLoadOK, SetWingPoint and
        /// SetRender read them later, and a hide value of 0 means the wing is shown.
        /// </summary>
        int tempWingTemplateID = 0;
        int tempWingHide = 0;
        #endregion

        #region init
        /// <summary>
        /// Clears the per-model state before Init so the model can be rebuilt. The three point maps
        /// must be empty because InitOrigAvatar fills m_dictDumPointTrans with Add, which throws on
        /// a duplicate key. Wing, weapon and avatar caches are not touched.
        /// </summary>
        private void Reset()
        {
            m_partBase = null;
            m_dictBonesTrans.Clear();
            eulerAngles = Vector3.zero;
            position = Vector3.zero;
            lastEulerAngles = Vector3.zero;
            lastPosition = Vector3.zero;

            bTrailActive = false;
            m_nAvatarType = 0;
            bActiveArrow = false;
            arrowTrans = null;

            m_fMaxFadeLastTime = 1f;
            m_fCurFadeLastTime = 0f;
            _originalMaterial = null;
            _originalLayer = null;
            WhiteMaterial = null;

            m_dictPointTrans.Clear();
            m_dictAttachPointTrans.Clear();
            m_dictDumPointTrans.Clear();
        }

        /// <summary>
        /// Runs Init with bResumeShapeShifting raised, so InitPointLink and InitPointSkin take
        /// their shape-shifting paths for anything they attach during that call; the flag is
        /// lowered again when Init returns.
        /// </summary>
        public void ResumeShapeShifting(object obj)
        {
            bResumeShapeShifting = true;
            Init(obj);

            bResumeShapeShifting = false;
        }

        /// <summary>
        /// Reset runs before base.Init, so state from the previous model is gone before the base
        /// initialises.
        /// </summary>
        public override void Init(object obj)
        {
            Reset();

            base.Init(obj);
        }
        #endregion

        #region wing
        /// <summary>
        /// Brings the wing and its fragment effect in line with a template and improve level. A
        /// template id of 0 or less removes the wing. Otherwise the current wing object is kept
        /// when its asset id matches, or handed to WingModelManager and replaced; the effect is
        /// chosen from the template's effectList by level and checked the same way. Assets not yet
        /// cached are queued on m_preLoadCop and OnWingLoadOK finishes the work. Nothing happens
        /// when m_preLoadCop or the template is missing.
        /// </summary>
        public void CheckWing(int wingTemplateID, int improveLevel, int wingHide)
        {
            // Refreshes wingData from the worn-wing list before the wing is rebuilt.
            GetSelfWingData();

            // Lowered here and raised by CheckWingAsset or CheckEffectAsset if either has to queue
            // an asset.
            bActivePreLoadWing = false;

            // Saved so OnWingLoadOK can find the template again after an async load and
            // SetWingPoint can apply the hide flag.
            tempWingTemplateID = wingTemplateID;
            tempWingHide = wingHide;

            if (wingTemplateID > 0)
            {
                wingTplData = GameData.DataLayer.Instance.wingData.GetWingTplData(wingTemplateID);

                if (m_preLoadCop != null && wingTplData != null)
                {
                    //模型Asset
                    if (string.IsNullOrEmpty(m_curAssetID))
                    {
                        // No wing asset yet: take one from the pool or cache, or queue it.
                        CheckWingAsset(wingTplData.strAssetID);
                    }
                    else
                    {
                        // Same asset as before: reuse the existing object, or fetch it again if it
                        // was cleared.
                        if (m_curAssetID == wingTplData.strAssetID)
                        {
                            if (m_curWingObj != null)
                            {
                                if (!m_curWingObj.activeSelf)
                                    m_curWingObj.SetActive(true);
                            }
                            else
                            {
                                CheckWingAsset(wingTplData.strAssetID);
                            }
                        }
                        else
                        {
                            // A different asset: the old wing object is handed to WingModelManager
                            // under its old id before the new one is fetched. The old fragment
                            // effects follow: destroyed when they have no asset id, otherwise
                            // handed over too.
                            WingModelManager.Instance().AddWingAsset(m_curAssetID, m_curWingObj);
                            m_curAssetID = string.Empty;
                            m_curWingObj = null;
                            CheckWingAsset(wingTplData.strAssetID);

                            if (m_curEffectObjList.Count > 0)
                            {
                                if (m_curEffectAssetID == null)
                                {
                                    for (int i = 0; i < m_curEffectObjList.Count; i++)
                                    {
                                        UnityEngine.GameObject.DestroyImmediate(m_curEffectObjList[i]);
                                    }
                                }
                                else
                                {
                                    WingModelManager.Instance().AddEffectAsset(m_curEffectAssetID, m_curEffectObjList);
                                    m_curEffectAssetID = string.Empty;
                                }
                                m_curEffectObjList.Clear();
                            }
                        }
                    }

                    //碎片特效Asset
                    m_tempEffectAssetID = string.Empty;

                    // Picks the effect whose level band holds the improve level. With effect
                    // levels 0, 5 and 10: level 7 fails 0..5, matches 5..10 and takes index 1;
                    // level 12 reaches the last entry and takes index 2, since the last band has
                    // no upper end; a level below the first entry matches nothing and leaves the
                    // effect id empty. The last-entry test comes first so i + 1 is never read past
                    // the end.
                    int tempLevel = improveLevel;  //武翼当前碎片等级
                    for (int i = 0; i < wingTplData.effectList.Count; i++)
                    {
                        if (i == (wingTplData.effectList.Count - 1) && tempLevel >= wingTplData.effectList[i].nLevel)
                        {
                            m_tempEffectAssetID = wingTplData.effectList[i].strWingEffect;
                            m_curWingColor = wingTplData.effectList[i].cWingEffectColor.ToColor();
                            break;
                        }

                        if (tempLevel >= wingTplData.effectList[i].nLevel && tempLevel < wingTplData.effectList[i + 1].nLevel)
                        {
                            m_tempEffectAssetID = wingTplData.effectList[i].strWingEffect;
                            m_curWingColor = wingTplData.effectList[i].cWingEffectColor.ToColor();
                            break;
                        }
                    }

                    // An empty id means no fragment effect for this level, and the effect objects
                    // already present are left as they are.
                    if (!string.IsNullOrEmpty(m_tempEffectAssetID))
                    {
                        if (string.IsNullOrEmpty(m_curEffectAssetID))
                        {
                            CheckEffectAsset(m_tempEffectAssetID);
                        }
                        else
                        {
                            // Same effect as before: reactivate the existing objects, or fetch
                            // again if none remain.
                            if (m_curEffectAssetID == m_tempEffectAssetID)
                            {
                                if (m_curEffectObjList.Count > 0)
                                {
                                    for (int i = 0; i < m_curEffectObjList.Count; i++)
                                    {
                                        m_curEffectObjList[i].SetActive(true);
                                    }
                                }
                                else
                                {
                                    CheckEffectAsset(m_tempEffectAssetID);
                                }
                            }
                            else
                            {
                                // Different effect: the old objects go back to WingModelManager
                                // under their old id and the new asset is fetched.
                                WingModelManager.Instance().AddEffectAsset(m_curEffectAssetID, m_curEffectObjList);
                                m_curEffectAssetID = string.Empty;
                                m_curEffectObjList.Clear();
                                CheckEffectAsset(m_tempEffectAssetID);
                            }
                        }
                    }

                    // One activation covers every asset queued by the checks above.
                    if (bActivePreLoadWing)
                    {
                        m_preLoadCop.ActivePreLoadWing();
                    }

                    // Attaches whatever is ready now; if assets were queued, OnWingLoadOK calls
                    // this again once they load.
                    SetWingPoint();
                }
            }
            else
            {
                RemoveWing();
            }
        }

        /// <summary>
        /// Appends fragment effect objects for an asset id to m_curEffectObjList, aiming for a pair
        /// because SetWingPoint attaches one to each of two wing paths. Objects come from
        /// WingModelManager first; if it returns none, the cached asset is instantiated twice; if
        /// the asset is not cached it is queued on m_preLoadCop and nothing is added. A single
        /// pooled object is cloned to make the pair. m_curEffectAssetID changes only when the list
        /// ends up non-empty.
        /// </summary>
        private void CheckEffectAsset(string tempAssetID)
        {
            List<GameObject> effectObjList = WingModelManager.Instance().GetEffectGameObj(tempAssetID);
            if (effectObjList.Count <= 0)
            {
                UnityEngine.Object _Asset = m_assetManager.UseCachedObj(tempAssetID);
                if (_Asset == null)
                {
                    m_preLoadCop.AddPerLoadWing(tempAssetID);
                    bActivePreLoadWing = true;
                }
                else
                {
                    // Registers the asset against this component, so UnloadAndRemoveUsedAsset in
                    // Destroy can release it.
                    AssetManager.AddToUsedAssets(this, tempAssetID);
                    effectObjList.Add(UnityEngine.Object.Instantiate(_Asset) as GameObject);
                    effectObjList.Add(UnityEngine.Object.Instantiate(_Asset) as GameObject);
                }
            }
            else
            {
                if (effectObjList.Count == 1)
                {
                    effectObjList.Add(GameObject.Instantiate(effectObjList[0]));
                }
            }

            for (int i = 0; i < effectObjList.Count; i++)
            {
                if (!effectObjList[i].activeSelf)
                    effectObjList[i].SetActive(true);

                m_curEffectObjList.Add(effectObjList[i]);
            }

            if (m_curEffectObjList.Count > 0)
            {
                m_curEffectAssetID = tempAssetID;
            }
        }

        /// <summary>
        /// Sets m_curWingObj for an asset id, from WingModelManager's pool first and then by
        /// instantiating the cached asset. When the asset is not cached it is registered and queued
        /// on m_preLoadCop, and m_curWingObj stays null. m_curAssetID is set only when an object
        /// was found, which lets OnWingLoadOK tell by comparing ids that the wing still has to be
        /// created.
        /// </summary>
        private void CheckWingAsset(string tempAssetID)
        {
            GameObject objTemp = WingModelManager.Instance().GetWingGameObj(tempAssetID);
            if (objTemp == null)
            {
                UnityEngine.Object _Asset = m_assetManager.UseCachedObj(tempAssetID);
                if (_Asset == null)
                {
                    AssetManager.AddToUsedAssets(this, tempAssetID);
                    m_preLoadCop.AddPerLoadWing(tempAssetID);
                    bActivePreLoadWing = true;
                }
                else
                {
                    objTemp = UnityEngine.Object.Instantiate(_Asset) as GameObject;
                }
            }

            m_curWingObj = objTemp;
            if (m_curWingObj != null)
            {
                if (!m_curWingObj.activeSelf)
                    m_curWingObj.SetActive(true);

                m_curAssetID = tempAssetID;
            }
        }

        /// <summary>
        /// Replaces wingData with the entry m_wingModel holds for a wing guid.
        /// </summary>
        public void SetWingData(long wingGuid)
        {
            wingData = m_wingModel.GetBuddyWingData(wingGuid);
        }

        /// <summary>
        /// Finds the worn wing whose entityID equals the parent entity's NetID with a linear scan.
        /// wingData stays null when m_wingModel or the parent is missing or no entry matches; the
        /// cast throws InvalidCastException if m_Parent is not an EntityBase.
        /// </summary>
        private void GetSelfWingData()
        {
            wingData = null;
            EntityBase tempEntity = (EntityBase)m_Parent;
            if (m_wingModel != null && tempEntity != null)
            {
                for (int i = 0; i < m_wingModel.GetWearWingList().Count; i++)
                {
                    if (m_wingModel.GetWearWingList()[i].entityID == tempEntity.NetID)
                    {
                        wingData = m_wingModel.GetWearWingList()[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the wing under the model's back bone with a fixed local pose and, when at least two
        /// fragment effects exist, parents them under the two paths in the template's
        /// effectPathList, the second one turned round. The wing's skinned renderer gets _AddColor
        /// 1 and _Color set to m_curWingColor when effects are attached, and _AddColor 0 otherwise.
        /// The wing's active state then follows tempWingHide. MSG_WING_CHANGED is sent whenever the
        /// back bone exists, even with no wing object.
        /// </summary>
        private void SetWingPoint()
        {
            Transform tempTrans = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, (int)ModelPartType.MODEL_BACK]);
            if (tempTrans != null)
            {
                if (m_curWingObj != null)
                {
                    if (!m_curWingObj.activeSelf)
                        m_curWingObj.SetActive(true);

                    m_curWingObj.transform.SetParent(tempTrans);
                    m_curWingObj.transform.localPosition = Vector3.zero;
                    m_curWingObj.transform.localRotation = Quaternion.Euler(new Vector3(-1.9f, 180, -82.7f));
                    m_curWingObj.transform.localScale = Vector3.one;

                    // Shader values go through m_propertyBlock, which is read from the renderer
                    // first so other values already in its block are kept.
                    Renderer wingRend = m_curWingObj.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (m_curEffectObjList.Count > 1 && wingTplData != null)
                    {
                        // A missing path is only logged; SetParent then receives null and the
                        // effect is moved to the scene root.
                        if (m_curWingObj.transform.Find(wingTplData.effectPathList[0]) == null)
                        {
                            Debug.LogError(string.Format("Can not find this path :{0}", wingTplData.effectPathList[0]));
                        }

                        if (!m_curEffectObjList[0].activeSelf)
                            m_curEffectObjList[0].SetActive(true);

                        m_curEffectObjList[0].transform.SetParent(m_curWingObj.transform.Find(wingTplData.effectPathList[0]));
                        m_curEffectObjList[0].transform.localRotation = Quaternion.Euler(Vector3.zero);
                        m_curEffectObjList[0].transform.localPosition = Vector3.zero;
                        m_curEffectObjList[0].transform.localScale = Vector3.one;

                        if (m_curWingObj.transform.Find(wingTplData.effectPathList[1]) == null)
                        {
                            Debug.LogError(string.Format("Can not find this path :{0}", wingTplData.effectPathList[1]));
                        }

                        if (!m_curEffectObjList[1].activeSelf)
                            m_curEffectObjList[1].SetActive(true);

                        m_curEffectObjList[1].transform.SetParent(m_curWingObj.transform.Find(wingTplData.effectPathList[1]));
                        m_curEffectObjList[1].transform.localRotation = Quaternion.Euler(new Vector3(0,-180,-180));
                        m_curEffectObjList[1].transform.localPosition = Vector3.zero;
                        m_curEffectObjList[1].transform.localScale = Vector3.one;

                        if (wingRend != null)
                        {
                            wingRend.GetPropertyBlock(m_propertyBlock);
                            m_propertyBlock.SetFloat("_AddColor", 1);
                            m_propertyBlock.SetColor("_Color", m_curWingColor);
                            wingRend.SetPropertyBlock(m_propertyBlock);
                        }
                    }
                    else
                    {
                        if (wingRend != null)
                        {
                            wingRend.GetPropertyBlock(m_propertyBlock);
                            m_propertyBlock.SetFloat("_AddColor", 0);
                            wingRend.SetPropertyBlock(m_propertyBlock);
                        }
                    }

                    // tempWingHide 0 shows the wing and any other value hides it.
                    if (m_curWingObj.activeSelf != (tempWingHide == 0))
                        m_curWingObj.SetActive(tempWingHide == 0);

                }

                m_trunk.ProcessMsg(MSG_WING_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
            }            
        }
        
        /// <summary>
        /// Sets the wing's active state directly and does nothing when no wing is loaded. An nHide
        /// of -1, the default, leaves the stored hide flag alone; any other value replaces it, so
        /// later SetRender and SetWingPoint calls follow it. MSG_WING_CHANGED is sent only when
        /// showing.
        /// </summary>
        public void ShowOrHideWing(bool showWing , int nHide = -1)
        {
            if (!string.IsNullOrEmpty(m_curAssetID) && m_curWingObj != null)
            {
                if (!nHide.Equals(-1))
                {
                    tempWingHide = nHide;
                }

                if (m_curWingObj.activeSelf != showWing)
                    m_curWingObj.SetActive(showWing);

                if (showWing)
                {
                    m_trunk.ProcessMsg(MSG_WING_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
                }
            }
        }

        /// <summary>
        /// Takes the wing and its fragment effects off the character. The wing object is destroyed
        /// when there is no effect asset id and otherwise handed to WingModelManager; the effects
        /// are destroyed when their id is null and otherwise handed over. wingData is cleared in
        /// every case, even when no wing was present.
        /// </summary>
        public void RemoveWing()
        {
            if (m_curWingObj != null)
            {
                if (string.IsNullOrEmpty(m_curEffectAssetID) || m_curEffectAssetID == "")
                {
                    DestroyImmediate(m_curWingObj);
                }
                else
                {
                    WingModelManager.Instance().AddWingAsset(m_curAssetID, m_curWingObj);
                }

                m_curAssetID = string.Empty;
                m_curWingObj = null;
       

                if (m_curEffectObjList.Count > 0)
                {
                    if (m_curEffectAssetID == null)
                    {
                        for (int i = 0; i < m_curEffectObjList.Count; i++)
                        {
                            DestroyImmediate(m_curEffectObjList[i]);
                        }
                    }
                    else
                    {
                        WingModelManager.Instance().AddEffectAsset(m_curEffectAssetID, m_curEffectObjList);
                        m_curEffectAssetID = string.Empty;
                    }

                    m_curEffectObjList.Clear();
                }
            }

            wingData = null;
        }

        //武翼模型和武翼模型对应的碎片特效异步加载完后执行的回调
        public void OnWingLoadOK()
        {
            // The callback carries no arguments, so it looks up the template saved by the last
            // CheckWing.
            GameData.WingTemplateData wingData = GameData.DataLayer.Instance.wingData.GetWingTplData(tempWingTemplateID);
            if (wingData != null)
            {
                // A wing whose asset id differs from m_curAssetID was not created before the load;
                // it is instantiated now if the asset has arrived.
                if (m_curAssetID != wingData.strAssetID)
                {
                    UnityEngine.Object _Asset = m_assetManager.UseCachedObj(wingData.strAssetID);
                    if (_Asset != null)
                    {
                        AssetManager.AddToUsedAssets(this, wingData.strAssetID);
                        m_curWingObj =  UnityEngine.Object.Instantiate(_Asset) as GameObject;
                        m_curAssetID = wingData.strAssetID;

                        if (!m_curWingObj.activeSelf)
                            m_curWingObj.SetActive(true);
                    }
                }

                    // The effect is built as a pair to match the two attach paths used by
                    // SetWingPoint; an unchanged or empty effect id means there is nothing to add.
                    if(m_curEffectAssetID != m_tempEffectAssetID && !string.IsNullOrEmpty(m_tempEffectAssetID))
                    {
                        UnityEngine.Object effectObj = m_assetManager.UseCachedObj(m_tempEffectAssetID);
                        if (effectObj != null)
                        {
                            AssetManager.AddToUsedAssets(this, m_tempEffectAssetID);
                            for (int i = 0; i < 2; i++)
                            {
                                GameObject temp = UnityEngine.Object.Instantiate(effectObj) as GameObject;
                                if (!temp.activeSelf)
                                    temp.SetActive(true);
                                m_curEffectObjList.Add(temp);
                            }

                            m_curEffectAssetID = m_tempEffectAssetID;
                        }
                    }

                SetWingPoint();
            }
        }        
        #endregion

        #region avatar init
        /// <summary>
        /// Rebuilds lookup state for the model on m_trunk: the base and face parts, every dummy
        /// point in the weapon range, a name-to-bone map, the basic weapon points and weapons from
        /// the hero template, and the renderer list. It then applies the template's skin, real
        /// model and assist-point textures. The maps it fills with Add must be empty first, which
        /// Reset and ChangeAvatarMainModel take care of.
        /// </summary>
        private void InitOrigAvatar()
        {
            m_trans = m_trunk.m_objModle.transform;
            m_nAvatarType = m_trunk.m_nAvatarType;

            lastPosition = m_mainTrans.position;
            lastEulerAngles = m_mainTrans.eulerAngles;

            //基础部件 
            Transform tbase = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, (int)ModelPartType.MODEL_BASE]);
            if (tbase == null)
            {
                LSLog.LogError(string.Format("templateID:{0}can't find the Point Path's name:{1}", m_trunk.TemplateID, AvatarDefine.partBoneNameList[m_nAvatarType, (int)ModelPartType.MODEL_BASE]));
            }
            m_partBase = tbase.gameObject;

            Transform tface = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, (int)ModelPartType.MODEL_HEAD]);
            if (tface == null)
            {
                LSLog.LogError(string.Format("templateID:{0}can't find the Point Path's name:{1}", m_trunk.TemplateID, "face"));
            }
            else
            {
                m_objFace = tface.gameObject;
            }

            //虚挂索引部件
            for (int i = (int)ModelPartType.MODEL_WEAPON_MIN; i < (int)ModelPartType.MODEL_WEAPON_MAX; i++)
            {
                // Every index in the range is added even when Find returns null, so later lookups
                // succeed with a null value and each caller checks for it.
                m_dictDumPointTrans.Add(i, m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, i]));
            }
            //骨骼
            m_dictBonesTrans.Clear();
            // Passing true includes inactive children, so hidden bones can still be bound by
            // skinned meshes.
            Transform[] allChilds = m_trans.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in allChilds)
            {
                m_dictBonesTrans.Add(t.name, t);
            }
            allChilds = null;
            //用于创建挂接点
            GameData.HeroTplData heroData = (GameData.HeroTplData)param.tpltData;

            //基础武器挂接点
            m_nBasicWeaponPoint = new List<int>();
            // The basic weapon points are a comma-separated list of ints, with quotes stripped,
            // for example "1,2" gives [1, 2]; an empty string gives no points. A non-numeric item
            // makes int.Parse throw.
            string strBasicWeaponPoint = heroData.modelBasicWeaponPoint.Replace("\"", "");
            string[] strWeaponPoint = strBasicWeaponPoint.Split(',');
            if (strWeaponPoint.Length > 0 && strBasicWeaponPoint.Length > 0)
            {
                for (int i = 0; i < strWeaponPoint.Length; i++)
                {
                    int nModelWeaponPoint = int.Parse(strWeaponPoint[i]);
                    m_nBasicWeaponPoint.Add(nModelWeaponPoint);
                }
            }

            //挂接点
            InitModelPoint(heroData);
            //初始化所有render
            InitRender();

            //换皮肤
            if (heroData.strMainTexture != "0")
            {
                // A strMainTexture of "0" keeps the model's own textures; any other value gives
                // the base part main, SSS, ILM and specular textures and the face its own set.
                obj_ChangeMaterialTexture(m_partBase.transform, heroData.strMainTexture);                   //更换主帖图
                obj_ChangeMaterialShadowTex(m_partBase.transform, heroData.strShadowTexture);               //更新SSS贴图
                obj_ChangeMaterialILMTex(m_partBase.transform, heroData.strILMTexture);                     //更新ILM贴图
                obj_ChangeMaterialSpecularTex(m_partBase.transform, heroData.strSpecularTexture);           //更新Specular贴图

                if (m_objFace != null)
                {
                    obj_ChangeMaterialFace(m_objFace.transform, heroData.strFaceMainTexture,
                        heroData.strFaceShadowTexture, heroData.strFaceILMTexture, heroData.strFaceSpecularTexture);        //脸部贴图
                }
            }
            //换底座
            if (heroData.strRealModelID != "0")
            {
                // A strRealModelID other than "0" swaps the base mesh for the real model's mesh,
                // bound to this model's bones.
                ChangeBase(PartChangeType.CHANGE_SKIN, heroData.strRealModelID);
            }
            if (!string.IsNullOrEmpty(heroData.strAssistPointName))
            {
                // Descendants of Dummy_01 whose names contain strAssistPointName get the main
                // texture too; GetComponentsInChildren without true returns Dummy_01 itself as
                // well and skips inactive children.
                Transform assistPoint = m_trans.Find("Dummy_01");
                if (assistPoint != null)
                {
                    Transform[] childs = assistPoint.GetComponentsInChildren<Transform>();

                    if (childs != null)
                    {
                        for (int i = 0; i < childs.Length; i++)
                        {
                            if (childs[i].name.Contains(heroData.strAssistPointName))
                            {
                                obj_ChangeMaterialTexture(childs[i], heroData.strMainTexture);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies up to four face textures in order: the main one through the renderer's material,
        /// then SSS, ILM and specular through a property block. It stops at the first empty name,
        /// so a missing SSS name also skips ILM and specular. An uncached texture is logged after
        /// the assignment, and each name is still registered as a used asset.
        /// </summary>
        private void obj_ChangeMaterialFace(Transform obj, object paramMain, object paramShadow, object paramILM, object paramSpecular)
        {
            Texture tex = AssetManager.globalAssetManager.UseCachedObj((string)paramMain) as Texture2D;
            obj.GetComponent<Renderer>().material.mainTexture = tex;
            if (tex == null)
                Debug.LogError("ChangeTexture:" + paramMain);

            AssetManager.AddToUsedAssets(this, (string)paramMain);

            if (string.IsNullOrEmpty((string)paramShadow))
                return;

            tex = AssetManager.globalAssetManager.UseCachedObj((string)paramShadow) as Texture2D;
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_SSSTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeTexture:" + paramShadow);

            AssetManager.AddToUsedAssets(this, (string)paramShadow);

            if (string.IsNullOrEmpty((string)paramILM))
                return;

            tex = AssetManager.globalAssetManager.UseCachedObj((string)paramILM) as Texture2D;
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_ILMTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeTexture:" + paramILM);

            AssetManager.AddToUsedAssets(this, (string)paramILM);

            if (string.IsNullOrEmpty((string)paramSpecular))
                return;

            tex = AssetManager.globalAssetManager.UseCachedObj((string)paramSpecular) as Texture2D;
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_SpecularTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeTexture:" + paramSpecular);

            AssetManager.AddToUsedAssets(this, (string)paramSpecular);

        }

        /// <summary>
        /// 加载所有挂接点
        /// </summary>
        /// <param name="data"></param>
        private void InitModelPoint(GameData.HeroTplData data)
        {
            // Starts from empty path, skin and fashion-effect maps because the default avatar's
            // lists are added with Add at the end.
            m_dicFashionEffect.Clear();
            m_dicWeaponPath.Clear();
            m_dicSkinWeapon.Clear();

            List<string> weaponPath = new List<string>();
            List<string> skinweaponPath = new List<string>();
            MaterialPropertyBlock tempBlock = new MaterialPropertyBlock();


            // A fresh basic weapon map; it becomes m_curWeapon below, so both fields then refer to
            // the same dictionary.
            m_basicWeapon = new Dictionary<int, GameObject>();
            for (int i = 0; i < data.listModelPoint.Count; i++)
            {
                GameData.stModelPoint modelPoint = data.listModelPoint[i];
                Transform tempTrans;
                // Only model points whose key is a dummy weapon point are handled. A point whose
                // dummy path was not found, or whose asset is not cached, ends the whole method,
                // so later points and the default avatar's path lists are left unset.
                if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out tempTrans))
                {
                    if (tempTrans == null)
                    {
                        LSLog.LogError(string.Format("templateID:{0} intdex:{1} can't find the path:{2}",
                            data.nTemplateID, modelPoint.nKey, AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey]));
                        return;
                    }
                    UnityEngine.Object obj_model = AssetManager.globalAssetManager.UseCachedObj(modelPoint.strRes);
                    if (obj_model == null)
                        return;
                    AssetManager.AddToUsedAssets(this, modelPoint.strRes);
                    GameObject objTemp = UnityEngine.Object.Instantiate(obj_model) as GameObject;

                    // A sibling named skin_weapon next to the dummy means the weapon is worn as a
                    // skinned mesh on the character's bones rather than linked as a child object.
                    Transform isContainSkin = tempTrans.parent.Find("skin_weapon");
                    if (isContainSkin != null)
                    {
                        SkinnedMeshRenderer renderer = objTemp.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (renderer != null)
                        {
                            renderer.GetComponent<Renderer>().GetPropertyBlock(tempBlock);
                            // Only the first texture seen for a point is kept, so later skinning
                            // cannot overwrite the original look.
                            if (!m_dictPointBaseTexture.ContainsKey(modelPoint.nKey))
                                m_dictPointBaseTexture.Add(modelPoint.nKey, renderer.GetComponent<Renderer>().sharedMaterial.mainTexture);

                        } 

                       // Records the holder's path: for a bone path A/B/C the last part is dropped
                       // and skin_weapon appended, giving A/B/skin_weapon; a single-part path
                       // gives /skin_weapon. The matching resource id goes into skinweaponPath in
                       // the same order.
                       string[] allPathS = AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey].Split('/');

                       StringBuilder sb = new StringBuilder();
                       for (int j = 0; j < allPathS.Length - 1; j++)
                       {
                           if (j == 0)
                           {
                               sb.Append(allPathS[j]);
                           }
                           else
                           {
                               sb.Append("/");
                               sb.Append(allPathS[j]);
                           }
                       }
                       sb.Append("/");
                       sb.Append(isContainSkin.name);

                       weaponPath.Add(sb.ToString());
                       skinweaponPath.Add(modelPoint.strRes);

                       InitPointSkin(isContainSkin, objTemp);

                    }
                    else
                    {
                        // A linked weapon is recorded as its dummy path plus the object's name,
                        // which Find can resolve once InitPointLink has parented the object under
                        // the dummy.
                        weaponPath.Add(string.Format("{0}/{1}", AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey], objTemp.name));
                        InitPointLink(modelPoint.nKey, objTemp, tempTrans);
                    }

                    // Weapons on the template's basic points become the character's own weapons
                    // that RestoreWeapon and UseMainWeapon return to.
                    if (m_nBasicWeaponPoint != null && m_nBasicWeaponPoint.Count > 0)
                    {
                        if (CheckBasicWeaponPoint(modelPoint.nKey))
                        {
                            if (objTemp != null)
                            {
                                m_basicWeapon.Add(modelPoint.nKey, objTemp);
                            }
                        }
                    }
                    // Created anew for each model point; for one hero template id it collects a
                    // Bone_Leftweapon_01_01 sibling of the dummy, whose visibility the artifact
                    // ChangeWeapon and UseMainWeapon toggle.
                    baseWeaponEffectList = new List<GameObject>();
                    if (data.nTemplateID == 71)
                    {
                        Transform temp = tempTrans.parent.Find("Bone_Leftweapon_01_01");
                        if (temp != null)
                        {
                            baseWeaponEffectList.Add(temp.gameObject);
                        }
                    }
                }
            }

            // Stored under the hero's default avatar id, so ShowFashionWeapon can treat the
            // default look like any other avatar.
            m_dicWeaponPath.Add(data.m_DefaultAvatar, weaponPath);
            m_dicSkinWeapon.Add(data.m_DefaultAvatar, skinweaponPath);

            m_curWeapon = m_basicWeapon;

            // When no model point supplied a basic weapon but basic points exist, the skin_weapon
            // holders themselves stand in as the weapons at those points, so weapon switching
            // still has objects to hide and show.
            if (m_basicWeapon.Count <= 0 && m_nBasicWeaponPoint.Count > 0)
            {
                for (int i = 0; i < m_nBasicWeaponPoint.Count; i++)
                {
                    Transform tempTrans;
                    if (m_dictDumPointTrans.TryGetValue(m_nBasicWeaponPoint[i], out tempTrans))
                    {
                        if (tempTrans == null)
                        {
                            LSLog.LogError(string.Format("templateID:{0} intdex:{1} can't find the path:{2}",
                                    data.nTemplateID, m_nBasicWeaponPoint, AvatarDefine.partBoneNameList[m_nAvatarType, m_nBasicWeaponPoint[i]]));
                            return;
                        }
                        Transform isContainSkin = tempTrans.parent.Find("skin_weapon");
                        if (isContainSkin != null)
                        {
                            m_basicWeapon.Add(m_nBasicWeaponPoint[i], isContainSkin.gameObject);
                        }
                    }
                }
                m_curWeapon = m_basicWeapon;

            }
        }

        //当武器模型异步加载完后执行的回调
        public void PreLoadWeaponOK()
        {
            // Completes a weapon change once assets are ready; ChangeWeapon, ChangeWeaponTexture
            // and ChangeWeaponEffect also call it directly when the asset is already cached. It
            // reads only fields: weapons from m_curWeaponMainAssetDic, the texture from
            // m_curGodWeaponTextureAsset and effects from the two effect ids, and it ends in
            // SetWeaponModel.
            if (m_curWeaponMainAsset != null)
            {
                if (m_curWeaponMainAsset != null)
                {
                    Dictionary<int, GameObject> weapons = new Dictionary<int, GameObject>();

                    // First use of this main asset: one weapon per entry, placed at m_vecPos and
                    // inactive; it is shown only where the current set has a weapon at the same
                    // point, which is hidden in exchange. Entries whose asset is not cached are
                    // skipped, and the set is cached only if at least one weapon was made.
                    if (!m_dictWeaponRes.ContainsKey(m_curWeaponMainAsset))
                    {
                        foreach (int i in m_curWeaponMainAssetDic.Keys)
                        {
                            string curAsset = m_curWeaponMainAssetDic[i];
                            int key = i;
                            UnityEngine.Object originalWeapon = AssetManager.globalAssetManager.UseCachedObj(curAsset);
                            if (originalWeapon != null)
                            {
                                AssetManager.AddToUsedAssets(this, curAsset);
                                GameObject newWeapon = Instantiate(originalWeapon, m_vecPos, Quaternion.identity) as GameObject;
                                newWeapon.SetActive(false);
                                weapons.Add(i, newWeapon);

                                Transform tempTrans;
                                if (m_dictDumPointTrans.TryGetValue(i, out tempTrans))
                                {
                                    if (tempTrans == null)
                                    {
                                        // A null dummy ends the loop; weapons already created stay
                                        // in the new set.
                                        break;
                                    }
                                }
                                if (m_curWeapon != null && m_curWeapon.ContainsKey(i))
                                {
                                    if (m_curWeapon[i].activeInHierarchy)
                                        m_curWeapon[i].SetActive(false);
                                    newWeapon.SetActive(true);
                                }
                            }
                        }
                        if (weapons.Count > 0)
                        {
                            m_curWeapon = weapons;
                            m_dictWeaponRes.Add(m_curWeaponMainAsset, m_curWeapon);
                        }
                    }
                    else
                    {
                        // Cached set: only points added to the asset map since caching need new
                        // instances, and the cached dictionary is extended in place.
                        weapons = m_dictWeaponRes[m_curWeaponMainAsset];
                        foreach (int i in m_curWeaponMainAssetDic.Keys)
                        {
                            string curAsset = m_curWeaponMainAssetDic[i];
                            int key = i;
                            if (!weapons.ContainsKey(key))
                            {
                                UnityEngine.Object originalWeapon = AssetManager.globalAssetManager.UseCachedObj(curAsset);
                                if (originalWeapon != null)
                                {
                                    AssetManager.AddToUsedAssets(this, curAsset);
                                    GameObject newWeapon = Instantiate(originalWeapon, m_vecPos, Quaternion.identity) as GameObject;
                                    newWeapon.SetActive(false);
                                    weapons.Add(i, newWeapon);
                                    Transform tempTrans;
                                    if (m_dictDumPointTrans.TryGetValue(i, out tempTrans))
                                    {
                                        if (tempTrans == null)
                                        {
                                            break;
                                        }
                                    }
                                    if (m_curWeapon != null && m_curWeapon.ContainsKey(i))
                                    {
                                        if (m_curWeapon[i].activeInHierarchy)
                                            m_curWeapon[i].SetActive(false);
                                        newWeapon.SetActive(true);
                                    }
                                }
                            }
                        }
                        if (weapons.Count > 1)
                            m_dictWeaponRes[m_curWeaponMainAsset] = weapons;
                    }
                }
            }
            //换贴图
            if (m_curGodWeaponTextureAsset != null)
            {
                // A texture is loaded once per asset id and taken from m_dictWeaponTexture
                // afterwards.
                if (!m_dictWeaponTexture.ContainsKey(m_curGodWeaponTextureAsset))
                {
                    Texture godWeaponTexture = AssetManager.globalAssetManager.UseCachedObj(m_curGodWeaponTextureAsset) as Texture2D;
                    if (godWeaponTexture != null)
                    {
                        AssetManager.AddToUsedAssets(this, m_curGodWeaponTextureAsset);

                        m_dictWeaponTexture.Add(m_curGodWeaponTextureAsset, godWeaponTexture);

                        m_curGodWeaponTexture = godWeaponTexture;
                    }
                }
                else
                {
                    m_curGodWeaponTexture = m_dictWeaponTexture[m_curGodWeaponTextureAsset];
                }
            }

            //换特效
            if (m_curWeapon != null && m_curWeapon != m_basicWeapon)
            {
                // Two effect assets: the first goes under every Dummy_WeaponTrail_01 and the
                // second under every Dummy_WeaponTrail_02 of each weapon, inactive children
                // included. Each asset's effects are cached by id, and only points missing from
                // the cache get new instances.
                if (m_curGodWeaponEffectAsset2 != null && (m_curWeapon.Count > 0))
                {
                    UnityEngine.Object ObjEffect = AssetManager.globalAssetManager.UseCachedObj(m_curGodWeaponEffectAsset);
                    if (ObjEffect != null)
                    {
                        AssetManager.AddToUsedAssets(this, m_curGodWeaponEffectAsset);
                        Dictionary<int, List<GameObject>> effects = new Dictionary<int, List<GameObject>>();
                        if (!m_dictWeaponEffect.ContainsKey(m_curGodWeaponEffectAsset))
                        {
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);

                                for (int j = 0; j < allTrans.Length; j++)
                                {
                                    if (allTrans[j].name == DummyWeaponTrail01)
                                    {
                                        GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                        tempList.Add(newEffect);
                                        newEffect.transform.SetParent(allTrans[j]);
                                        newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                        newEffect.transform.localPosition = Vector3.zero;
                                        newEffect.transform.localScale = Vector3.one;
                                    }
                                }
                                effects.Add(i, tempList);
                            }
                            m_dictWeaponEffect.Add(m_curGodWeaponEffectAsset, effects);
                        }
                        else
                        {
                            effects = m_dictWeaponEffect[m_curGodWeaponEffectAsset];
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                if (!effects.ContainsKey(i))
                                {
                                    Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name == DummyWeaponTrail01)
                                        {
                                            GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                            tempList.Add(newEffect);
                                            newEffect.transform.SetParent(allTrans[j]);
                                            newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                            newEffect.transform.localPosition = Vector3.zero;
                                            newEffect.transform.localScale = Vector3.one;
                                        }
                                    }
                                    effects.Add(i, tempList);
                                }
                            }
                            m_dictWeaponEffect[m_curGodWeaponEffectAsset] = effects;
                        }
                        // m_curGodWeaponEffect changes only when the first asset was cached;
                        // otherwise it keeps its previous value.
                        m_curGodWeaponEffect = m_dictWeaponEffect[m_curGodWeaponEffectAsset];

                    }

                    ObjEffect = AssetManager.globalAssetManager.UseCachedObj(m_curGodWeaponEffectAsset2);
                    if (ObjEffect != null)
                    {
                        AssetManager.AddToUsedAssets(this, m_curGodWeaponEffectAsset2);
                        Dictionary<int, List<GameObject>> effects = new Dictionary<int, List<GameObject>>();
                        if (!m_dictWeaponEffect.ContainsKey(m_curGodWeaponEffectAsset2))
                        {
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);

                                for (int j = 0; j < allTrans.Length; j++)
                                {
                                    if (allTrans[j].name == DummyWeaponTrail02)
                                    {
                                        GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                        tempList.Add(newEffect);
                                        newEffect.transform.SetParent(allTrans[j]);
                                        newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                        newEffect.transform.localPosition = Vector3.zero;
                                        newEffect.transform.localScale = Vector3.one;
                                    }
                                }
                                effects.Add(i, tempList);
                            }
                            m_dictWeaponEffect.Add(m_curGodWeaponEffectAsset2, effects);
                        }
                        else
                        {
                            effects = m_dictWeaponEffect[m_curGodWeaponEffectAsset2];
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                if (!effects.ContainsKey(i))
                                {
                                    Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name == DummyWeaponTrail02)
                                        {
                                            GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                            tempList.Add(newEffect);
                                            newEffect.transform.SetParent(allTrans[j]);
                                            newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                            newEffect.transform.localPosition = Vector3.zero;
                                            newEffect.transform.localScale = Vector3.one;
                                        }
                                    }
                                    effects.Add(i, tempList);
                                }
                            }
                            m_dictWeaponEffect[m_curGodWeaponEffectAsset2] = effects;
                        }
                        m_curGodWeaponEffect2 = m_dictWeaponEffect[m_curGodWeaponEffectAsset2];

                    }
                    // This branch returns after attaching, so the SetWeaponModel call at the end
                    // of the method does not run a second time.
                    SetWeaponModel(m_curWeapon);
                    return;
                }
                else if (m_curGodWeaponEffectAsset != null && (m_curWeapon.Count > 0))
                {
                    UnityEngine.Object ObjEffect = AssetManager.globalAssetManager.UseCachedObj(m_curGodWeaponEffectAsset);
                    if (ObjEffect != null)
                    {
                        AssetManager.AddToUsedAssets(this, m_curGodWeaponEffectAsset);
                        Dictionary<int, List<GameObject>> effects = new Dictionary<int, List<GameObject>>();
                        if (!m_dictWeaponEffect.ContainsKey(m_curGodWeaponEffectAsset))
                        {
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);

                                for (int j = 0; j < allTrans.Length; j++)
                                {
                                    if (allTrans[j].name.Contains("Dummy_WeaponTrail"))
                                    {
                                        GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                        tempList.Add(newEffect);
                                        newEffect.transform.SetParent(allTrans[j]);
                                        newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                        newEffect.transform.localPosition = Vector3.zero;
                                        newEffect.transform.localScale = Vector3.one;
                                    }
                                }
                                effects.Add(i, tempList);
                            }
                            m_dictWeaponEffect.Add(m_curGodWeaponEffectAsset, effects);
                        }
                        else
                        {
                            effects = m_dictWeaponEffect[m_curGodWeaponEffectAsset];
                            foreach (int i in m_curWeapon.Keys)
                            {
                                List<GameObject> tempList = new List<GameObject>();
                                if (!effects.ContainsKey(i))
                                {
                                    Transform[] allTrans = m_curWeapon[i].GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name.Contains("Dummy_WeaponTrail"))
                                        {
                                            GameObject newEffect = Instantiate(ObjEffect, m_vecPos, Quaternion.identity) as GameObject;
                                            tempList.Add(newEffect);
                                            newEffect.transform.SetParent(allTrans[j]);
                                            newEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                            newEffect.transform.localPosition = Vector3.zero;
                                            newEffect.transform.localScale = Vector3.one;
                                        }
                                    }
                                    effects.Add(i, tempList);
                                }
                            }
                            m_dictWeaponEffect[m_curGodWeaponEffectAsset] = effects;
                        }
                        m_curGodWeaponEffect = m_dictWeaponEffect[m_curGodWeaponEffectAsset];
                    }
                }
            }
            SetWeaponModel(m_curWeapon);
        }

        /// <summary>
        /// Attaches weapons from weaponObj at the basic weapon points only: skinned points get the
        /// weapon mesh rebuilt onto the character's skin_weapon holder, linked points get the
        /// weapon activated and parented under the dummy. A replacement texture is first pushed
        /// into the current weapon's renderer when the set is neither basic nor fashion, and effect
        /// instances are moved onto trail dummies. It ends with SetRender(true) and
        /// MSG_MODEL_CHANGED.
        /// </summary>
        private void SetWeaponModel(Dictionary<int, GameObject> weaponObj)
        {
            if (m_nBasicWeaponPoint != null && m_nBasicWeaponPoint.Count > 0)
            {
                Transform tempTrans;
                for (int i = 0; i < m_nBasicWeaponPoint.Count; i++)
                {
                    if (m_dictDumPointTrans.TryGetValue(m_nBasicWeaponPoint[i], out tempTrans))
                    {
                        // A missing dummy ends the loop; later points are not attached, but
                        // SetRender and the message still run.
                        if (tempTrans == null)
                        {
                            break;
                        }

                        Transform isContainSkin = tempTrans.parent.Find("skin_weapon");

                        #region
                        // The texture comes from the cache filled by PreLoadWeaponOK or
                        // ChangeWeaponTexture; a skinned renderer is preferred and a MeshRenderer
                        // is the fallback.
                        if (m_curGodWeaponTextureAsset != null && m_curWeapon != m_basicWeapon && m_curWeapon != m_fashionWeapon)
                        {
                            if (m_curWeapon.ContainsKey(m_nBasicWeaponPoint[i]) && m_dictWeaponTexture.ContainsKey(m_curGodWeaponTextureAsset))
                            {
                                Texture temp = m_dictWeaponTexture[m_curGodWeaponTextureAsset];

                                SkinnedMeshRenderer tempR = m_curWeapon[m_nBasicWeaponPoint[i]].GetComponentInChildren<SkinnedMeshRenderer>();
                                if (tempR != null)
                                {
                                    if (temp != null)
                                    {
                                        MaterialPropertyBlock tempBlock = new MaterialPropertyBlock();
                                        tempR.GetComponent<Renderer>().GetPropertyBlock(tempBlock);
                                        tempBlock.SetTexture("_MainTex", temp);
                                        tempR.GetComponent<Renderer>().SetPropertyBlock(tempBlock);
                                    }
                                }
                                else
                                {
                                    MeshRenderer tempM = m_curWeapon[m_nBasicWeaponPoint[i]].GetComponentInChildren<MeshRenderer>();

                                    if (tempM != null)
                                    {
                                        if (temp != null)
                                        {
                                            MaterialPropertyBlock tempBlock = new MaterialPropertyBlock();
                                            tempM.GetComponent<Renderer>().GetPropertyBlock(tempBlock);
                                            tempBlock.SetTexture("_MainTex", temp);
                                            tempM.GetComponent<Renderer>().SetPropertyBlock(tempBlock);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        if (isContainSkin != null)
                        {
                            // InitPointSkin gets the point's stored original texture when there is
                            // one, so the character's own look returns when no replacement texture
                            // applies.
                            if (weaponObj.ContainsKey(m_nBasicWeaponPoint[i]))
                                InitPointSkin(isContainSkin, weaponObj[m_nBasicWeaponPoint[i]], m_dictPointBaseTexture.ContainsKey(m_nBasicWeaponPoint[i]) ? m_dictPointBaseTexture[m_nBasicWeaponPoint[i]] : null);
                            // The skinned weapon object ends inactive inside its holder, so its
                            // effects are moved onto the trail dummies under the dummy point's
                            // parent, taken in hierarchy order, one effect per dummy until the
                            // list runs out.
                            if (m_curGodWeaponEffectAsset2 != null && m_curGodWeaponEffect2 != null)
                            {
                                if (m_curGodWeaponEffect2.ContainsKey(m_nBasicWeaponPoint[i]))
                                {
                                    List<GameObject> tempList = m_curGodWeaponEffect2[m_nBasicWeaponPoint[i]];
                                    int tempNum = 0;
                                    Transform[] allTrans = tempTrans.parent.GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name == DummyWeaponTrail02)
                                        {
                                            if (tempNum < tempList.Count)
                                            {
                                                tempList[tempNum].transform.SetParent(allTrans[j]);
                                                tempList[tempNum].transform.localRotation = Quaternion.Euler(Vector3.zero);
                                                tempList[tempNum].transform.localPosition = Vector3.zero;
                                                tempList[tempNum].transform.localScale = Vector3.one;
                                                tempNum++;
                                            }
                                        }
                                    }
                                }

                                // Reached only when effect asset 2 is set. The first effect map
                                // may not exist yet, so it is checked before reading.
                                if (m_curGodWeaponEffect != null && m_curGodWeaponEffect.ContainsKey(m_nBasicWeaponPoint[i]))
                                {
                                    List<GameObject> tempList = m_curGodWeaponEffect[m_nBasicWeaponPoint[i]];
                                    int tempNum = 0;
                                    Transform[] allTrans = tempTrans.parent.GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name == DummyWeaponTrail01)
                                        {
                                            if (tempNum < tempList.Count)
                                            {
                                                tempList[tempNum].transform.SetParent(allTrans[j]);
                                                tempList[tempNum].transform.localRotation = Quaternion.Euler(Vector3.zero);
                                                tempList[tempNum].transform.localPosition = Vector3.zero;
                                                tempList[tempNum].transform.localScale = Vector3.one;
                                                tempNum++;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (m_curGodWeaponEffectAsset != null && m_curGodWeaponEffect != null)
                            {
                                if (m_curGodWeaponEffect.ContainsKey(m_nBasicWeaponPoint[i]))
                                {
                                    List<GameObject> tempList = m_curGodWeaponEffect[m_nBasicWeaponPoint[i]];
                                    int tempNum = 0;
                                    Transform[] allTrans = tempTrans.parent.GetComponentsInChildren<Transform>(true);
                                    for (int j = 0; j < allTrans.Length; j++)
                                    {
                                        if (allTrans[j].name.Contains("Dummy_WeaponTrail"))
                                        {
                                            if (tempNum < tempList.Count)
                                            {
                                                tempList[tempNum].transform.SetParent(allTrans[j]);
                                                tempList[tempNum].transform.localRotation = Quaternion.Euler(Vector3.zero);
                                                tempList[tempNum].transform.localPosition = Vector3.zero;
                                                tempList[tempNum].transform.localScale = Vector3.one;
                                                tempNum++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Linked weapons are re-parented under the dummy on each call, which
                            // also resets their pose to the dummy's.
                            if (weaponObj.ContainsKey(m_nBasicWeaponPoint[i]))
                            {
                                weaponObj[m_nBasicWeaponPoint[i]].SetActive(true);
                                InitPointLink(m_nBasicWeaponPoint[i], weaponObj[m_nBasicWeaponPoint[i]], tempTrans);
                            }
                        }
                    }
                }
            }

            SetRender(true);
            m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
        }

        //武翼武器还原为角色原本身持有的武器，一般是在关卡里面才会调用
        public void UseMainWeapon()
        {
            // Clearing the replacement texture and effect ids first keeps SetWeaponModel, reached
            // through ChangeWeapon, from placing effects on the restored weapons.
            m_curGodWeaponTextureAsset = null;
            m_curGodWeaponEffectAsset = null;
            m_curGodWeaponEffectAsset2 = null;
            ChangeWeapon(string.Empty, false);
            if (m_curGodWeaponEffect != null)
            {
                foreach (int i in m_curGodWeaponEffect.Keys)
                {
                    for (int j = 0; j < m_curGodWeaponEffect[i].Count; j++)
                    {
                        if (m_curGodWeaponEffect[i][j].activeInHierarchy)
                            m_curGodWeaponEffect[i][j].SetActive(false);
                    }
                }
            }

            if (m_curGodWeaponEffect2 != null)
            {
                foreach (int i in m_curGodWeaponEffect2.Keys)
                {
                    for (int j = 0; j < m_curGodWeaponEffect2[i].Count; j++)
                    {
                        if (m_curGodWeaponEffect2[i][j].activeInHierarchy)
                            m_curGodWeaponEffect2[i][j].SetActive(false);
                    }
                }
            }
            // The character's own weapon effects are shown again once the replacement is gone.
            if (baseWeaponEffectList != null)
            {
                for (int j = 0; j < baseWeaponEffectList.Count; j++)
                {
                    baseWeaponEffectList[j].SetActive(true);
                }
            }
            m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
        }

        /// <summary>
        /// Passes false to Visible for every fashion effect of every avatar id.
        /// </summary>
        private void HideFashionEffect()
        {
            foreach (KeyValuePair<int, List<GameObject>> kv in m_dicFashionEffect)
            {
                List<GameObject> effects = kv.Value;
                for (int i = 0; i < effects.Count; i++)
                {
                    effects[i].Visible(false);
                } 
            }
        }
        
        /// <summary>
        /// 更换武器（不改变武器本来颜色贴图及特效）
        /// </summary>
        /// <param name="strMainAsset">武器模型Asset路径</param>
        /// <param name="bChange">真替换还是还原</param>
        public void ChangeWeapon(string strMainAsset, bool bChange)
        {
            // Requires the basic weapons from InitModelPoint. With bChange true the asset becomes
            // the replacement weapon; with false the character's own weapons come back. All
            // current and fashion weapons are hidden first so only the new set ends up visible.
            if(m_basicWeapon == null)
            {
                Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
                return;
            }

            if (bChange)
            {
                m_curWeaponMainAsset = strMainAsset;
            }
            else
            {
                m_curWeaponMainAsset = null;
            }
            if (m_curWeapon != null)
            {
     
                foreach (int key in m_curWeapon.Keys)
                {

                    if (m_curWeapon[key].activeSelf)
                        m_curWeapon[key].SetActive(false);
                }
            }
            HideFashionWeapon();
            if (m_curWeaponMainAsset != null)
            {
                // A set cached for this asset is reused; each of its weapons still inactive
                // triggers SetWeaponModel and a model-changed message.
                if (m_dictWeaponRes.ContainsKey(m_curWeaponMainAsset))
                {
                    m_curWeapon = m_dictWeaponRes[m_curWeaponMainAsset];

                    foreach (int key in m_curWeapon.Keys)
                    {
                        if (!m_curWeapon[key].activeSelf)
                        {
                            SetWeaponModel(m_curWeapon);
                            m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
                        }
                    }
                }
                else
                {
                    // No cached set: for each point asset already in AssetManager's cache
                    // PreLoadWeaponOK builds the set now, and any other asset is queued on
                    // m_weaponLoad so PreLoadWeaponOK runs after loading. The dictionary is filled
                    // by the artifact overload through GetWeaponAssetDic.
                    if (m_curWeaponMainAssetDic != null)
                    {
                        foreach (int key in m_curWeaponMainAssetDic.Keys)
                        {
                            string curAsset = m_curWeaponMainAssetDic[key];
                            UnityEngine.Object originalWeapon = AssetManager.globalAssetManager.UseCachedObj(curAsset);
                            if (originalWeapon != null)
                            {
                                AssetManager.AddToUsedAssets(this,curAsset);
                                PreLoadWeaponOK();
                            }
                            else
                            {
                                if (m_weaponLoad != null)
                                {
                                    m_weaponLoad.AddPreLoadAsset(curAsset);
                                    m_weaponLoad.AcitvePreLoad();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Back to the character's own weapons, all made active before they are
                // re-attached.
                m_curWeapon = m_basicWeapon;
                foreach (int key in m_curWeapon.Keys)
                {
                    if (!m_curWeapon[key].activeSelf)
                        m_curWeapon[key].SetActive(true);
                }
                SetWeaponModel(m_curWeapon);

            }
        }
        //换贴图
        public void ChangeWeaponTexture(string strTextureAsset, bool bChange)
        {
            // Sets or clears the replacement weapon texture. A texture in m_dictWeaponTexture is
            // used at once, one in AssetManager's cache goes through PreLoadWeaponOK, and anything
            // else is queued on m_weaponLoad. SetWeaponModel runs at the end in every case, so the
            // weapons are re-attached with the new setting straight away.
            if (m_basicWeapon == null)
            {
                Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
                return;
            }
            if (bChange)
            {
                m_curGodWeaponTextureAsset = strTextureAsset;
            }
            else
            {
                m_curGodWeaponTextureAsset = null;
            }
            if (m_curGodWeaponTextureAsset != null)
            {
                if (m_dictWeaponTexture.ContainsKey(m_curGodWeaponTextureAsset))
                {
                    m_curGodWeaponTexture = m_dictWeaponTexture[m_curGodWeaponTextureAsset];

                }
                else
                {
                    UnityEngine.Object godWeaponTexture = AssetManager.globalAssetManager.UseCachedObj(m_curGodWeaponTextureAsset);

                    if (godWeaponTexture != null)
                    {
                        AssetManager.AddToUsedAssets(this, m_curGodWeaponTextureAsset);
                        PreLoadWeaponOK();
                    }
                    else
                    {


                        if (m_weaponLoad != null)
                        {
                            m_weaponLoad.AddPreLoadAsset(m_curGodWeaponTextureAsset);
                            m_weaponLoad.AcitvePreLoad();
                        }
                    }
                }

            }
            SetWeaponModel(m_curWeapon);
        }

        /// <summary>
        /// 更改武器特效的Asset路径，传null代表武器恢复原本的特效
        /// </summary>
        /// <param name="strEffectAsset">武器特效Asset路径列表，“|”区分多个特效</param>
        /// <param name="bChange">true 特效替换 false 恢复原特效</param>
        public void ChangeWeaponEffect(string strEffectAsset, bool bChange)
        {
            // Sets or clears the replacement weapon effects. Every effect of the current sets is
            // hidden first; for each id a cached set is reactivated and announced, an asset in
            // AssetManager's cache is built through PreLoadWeaponOK, and anything else is queued
            // on m_weaponLoad. SetWeaponModel runs only when a first id is set.
            if (m_basicWeapon == null)
            {
                Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
                return;
            }
            m_curGodWeaponEffectAsset = null;
            m_curGodWeaponEffectAsset2 = null;
            //根据传来的Asset路径数量切分Asset路径如果大于2代表分左右武器
            if (strEffectAsset != null)
            {
                // Example: "a|b" sets a as the first asset and b as the second whatever bChange
                // is, and "a|b|c" ignores c; "a" sets only the first, and only when bChange is
                // true; null clears both.
                string[] strEffect = strEffectAsset.Split('|');

                if (strEffect != null && strEffect.Length >= 2)
                {
                    m_curGodWeaponEffectAsset = strEffect[0];
                    m_curGodWeaponEffectAsset2 = strEffect[1];
                }
                else
                    m_curGodWeaponEffectAsset = bChange ? strEffectAsset : null;
            }

            if (m_curGodWeaponEffect != null)
            {
                foreach (int key in m_curGodWeaponEffect.Keys)
                {
                    for (int i = 0; i < m_curGodWeaponEffect[key].Count; i++)
                    {
                        if (m_curGodWeaponEffect[key][i].activeSelf)
                            m_curGodWeaponEffect[key][i].SetActive(false);
                    }
                }
            }
            if (m_curGodWeaponEffect2 != null)
            {
                foreach (int key in m_curGodWeaponEffect2.Keys)
                {
                    for (int i = 0; i < m_curGodWeaponEffect2[key].Count; i++)
                    {
                        if (m_curGodWeaponEffect2[key][i].activeSelf)
                            m_curGodWeaponEffect2[key][i].SetActive(false);
                    }
                }
            }
            //武翼武器的特效
            if (m_curGodWeaponEffectAsset != null)
            {
                if (m_dictWeaponEffect.ContainsKey(m_curGodWeaponEffectAsset))
                {
                    m_curGodWeaponEffect = m_dictWeaponEffect[m_curGodWeaponEffectAsset];

                    foreach (int key in m_curGodWeaponEffect.Keys)
                    {
                        for (int i = 0; i < m_curGodWeaponEffect[key].Count; i++)
                        {
                            m_curGodWeaponEffect[key][i].SetActive(true);
                        }
                    }
                    m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);

                }
                else
                {
                    AssetManager tempAssetManager = WorldManager.Instance ().GetLayer<AssetLayer>().GetManager();
                    UnityEngine.Object godWeaponEffect = tempAssetManager.UseCachedObj (m_curGodWeaponEffectAsset);
                    if (godWeaponEffect != null)
                    {
                        PreLoadWeaponOK();
                    }
                    else
                    {


                        if (m_weaponLoad != null)
                        {
                            m_weaponLoad.AddPreLoadAsset(m_curGodWeaponEffectAsset);
                            m_weaponLoad.AcitvePreLoad();
                        }

                    }
                }
                if (m_curGodWeaponEffectAsset2 != null)
                {
                    if (m_dictWeaponEffect.ContainsKey(m_curGodWeaponEffectAsset2))
                    {
                        m_curGodWeaponEffect2 = m_dictWeaponEffect[m_curGodWeaponEffectAsset2];

                        foreach (int key in m_curGodWeaponEffect2.Keys)
                        {
                            for (int i = 0; i < m_curGodWeaponEffect2[key].Count; i++)
                            {
                                m_curGodWeaponEffect2[key][i].SetActive(true);
                            }
                        }
                        m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);

                    }
                    else
                    {
                        AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
                        UnityEngine.Object godWeaponEffect = tempAssetManager.UseCachedObj(m_curGodWeaponEffectAsset2);
                        if (godWeaponEffect != null)
                        {
                            PreLoadWeaponOK();
                        }
                        else
                        {


                            if (m_weaponLoad != null)
                            {
                                m_weaponLoad.AddPreLoadAsset(m_curGodWeaponEffectAsset2);
                                m_weaponLoad.AcitvePreLoad();
                            }

                        }
                    }
                }

                SetWeaponModel(m_curWeapon);
            }
        }

        //更换武翼武器
        public void ChangeWeapon(Tableload.StrucCTblArtifactBuddy useItemData, bool bChange)
        {
            // Applies an artifact weapon: its model id is parsed into per-point weapon assets, the
            // character's own weapon effects are hidden, and texture, model and effect are changed
            // in that order, so the texture id is already set when the weapon set is built. A null
            // item changes nothing beyond storing the null. With bChange false the model and
            // texture revert, while m_curWeaponMainAssetDic keeps its last entries.
            m_curGodWeaponData = useItemData;

            if (m_curGodWeaponData != null)
            {
                if (bChange)
                {
                    m_curWeaponMainAssetDic = GetWeaponAssetDic(useItemData.m_strModelId);

                    m_curWeaponMainAsset = useItemData.m_strModelId;
                }
                else
                {
                    m_curWeaponMainAsset = null;
                }

                if (baseWeaponEffectList != null)
                {
                    for (int j = 0; j < baseWeaponEffectList.Count; j++)
                    {
                        baseWeaponEffectList[j].SetActive(false);
                    }
                }
                ChangeWeaponTexture(useItemData.m_strTextureId, bChange);
                ChangeWeapon(m_curWeaponMainAsset, bChange);
                ChangeWeaponEffect(useItemData.m_strEffectId, bChange);
            }
        }

        //退出试炼，还原武器
        public void ChangeWeapon(GameData.BattleCopyItem useItemData, bool bChange)
        {
            // Applies or removes a dungeon item weapon. Switching on gives the item the basic
            // weapon icon from gameConfigData; switching off restores the icon from the item
            // table. The item passed in is modified directly. Replacement texture and effects are
            // cleared afterwards in both cases, so the relic weapon shows its plain look.
            m_curRelicWeapon = useItemData;

            if (m_curRelicWeapon != null)
            {
                if (bChange)
                {
                    useItemData.m_strIcon = GameData.DataLayer.Instance.gameConfigData.m_strBasicWeaponIcon;
                    m_curWeaponMainAsset = useItemData.strDropMainAsset;
                }
                else
                {
                    Tableload.StrucCTblItem item = tablemgr.Instance.g_oTblItem.Get(useItemData.m_nItemID);

                    useItemData.m_strIcon = item.m_strIcon;

                    m_curWeaponMainAsset = null;
                }

                ChangeWeapon(m_curWeaponMainAsset, bChange);

                ChangeWeaponTexture(null, false);
                ChangeWeaponEffect(null, false);
            }
        }

        
        /// <summary>
        /// Registers and attaches a weapon at a point: the first object for a point stays in
        /// m_dictPointTrans, while m_dictAttachPointTrans always takes the newest. The object is
        /// parented under the dummy and moved to the model-texture layer, and its first renderer
        /// joins m_listRender. m_listParticleRender is rebuilt from this object's particle systems
        /// only, each renderer once. bDelete also queues the renderer on m_listTobeDelete, and
        /// during ResumeShapeShifting the object is destroyed right after.
        /// </summary>
        void InitPointLink(int nModelPoint, GameObject objTemp, Transform dumPointTrans, bool bDelete = false)
        {
            if (!m_dictPointTrans.ContainsKey(nModelPoint))
            {
                m_dictPointTrans.Add(nModelPoint, objTemp.transform);
            }

            if (m_dictAttachPointTrans.ContainsKey(nModelPoint))
                m_dictAttachPointTrans[nModelPoint] = objTemp.transform;
            else
                m_dictAttachPointTrans.Add(nModelPoint, objTemp.transform);

            InitPointLink(dumPointTrans, objTemp.transform);
            SetFashionWeaponLayer(objTemp);

            Renderer render = objTemp.GetComponentInChildren<Renderer>();

            ParticleSystem[] particles = objTemp.GetComponentsInChildren<ParticleSystem>(true);
            Renderer[] liziRenders = null;

            m_listParticleRender.Clear();

            for (int i = 0; i < particles.Length; i++)
            {
                liziRenders = particles[i].transform.GetComponentsInChildren<Renderer>();

                for (int j = 0; j < liziRenders.Length; j++)
                {
                    if (m_listParticleRender.Contains(liziRenders[j]))
                    {
                        continue;
                    }

                    m_listParticleRender.Add(liziRenders[j]);
                }
            }
     
            if (render != null)
                m_listRender.Add(render);
            else
                Debug.LogError("AvatarComp render == null");
            if (bDelete && render != null)
                m_listTobeDelete.Add(render);
            if (bResumeShapeShifting)
                DestroyImmediate(objTemp);

        }

        /// <summary>
        /// Parents source under dest at dest's world position and rotation, keeping its own scale
        /// with every axis made positive: (-1, 2, -0.5) becomes (1, 2, 0.5). The final local
        /// position of zero puts it exactly on the dummy.
        /// </summary>
        void InitPointLink(Transform dest, Transform source)
        {
            Vector3 tempScale = source.localScale;
            source.SetParent(dest);
            source.position = dest.position;
            source.rotation = dest.rotation;
            tempScale.x = Mathf.Abs(tempScale.x);
            tempScale.y = Mathf.Abs(tempScale.y);
            tempScale.z = Mathf.Abs(tempScale.z);
            source.localScale = tempScale;

            source.localPosition = Vector3.zero;
        }


        /// <summary>
        /// Makes the character's skin_weapon holder render the weapon's skinned mesh on the
        /// character's own bones. The holder is switched off during the rebuild, given a
        /// SkinnedMeshRenderer if it has none, and switched on at the end; the weapon object is
        /// parked inside it, inactive. A weapon without a SkinnedMeshRenderer is logged and
        /// destroyed. Otherwise the holder's renderer joins m_listRender, also during
        /// ResumeShapeShifting when the mesh is not rebuilt.
        /// </summary>
        void InitPointSkin(Transform transLocal, GameObject obj, Texture _texture = null)
        {
            transLocal.gameObject.SetActive(false);

            SkinnedMeshRenderer mySkin = transLocal.GetComponent<SkinnedMeshRenderer>();

            if (mySkin == null)
            {
                mySkin = transLocal.gameObject.AddComponent<SkinnedMeshRenderer>();
            }
            SkinnedMeshRenderer newSkin = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (newSkin == null)
            {
                LSLog.LogError(obj.name + "武器应该添加SkinnedMeshRenderer组件！");
                DestroyImmediate(obj);
                return;
            }

            if (!bResumeShapeShifting)
            {
                List<CombineInstance> combineInstances = new List<CombineInstance>();
                List<Transform> boneList = new List<Transform>();

                // One CombineInstance per submesh; CombineMeshes with mergeSubMeshes false keeps
                // the submeshes apart, and useMatrices false leaves the vertices untransformed.
                for (int i = 0; i < newSkin.sharedMesh.subMeshCount; i++)
                {
                    CombineInstance combine = new CombineInstance();
                    combine.mesh = newSkin.sharedMesh;
                    combine.subMeshIndex = i;
                    combineInstances.Add(combine);
                }


                // Each weapon bone is replaced by the character's transform of the same name;
                // bones with no match are left out of the list.
                foreach (Transform bone in newSkin.bones)
                {
                    String boneName = bone.name;
                    foreach (KeyValuePair<string, Transform> kv in m_dictBonesTrans)
                    {
                        if (!boneName.Equals(kv.Key))
                        {
                            continue;
                        }
                        else
                        {
                            boneList.Add(kv.Value);
                            break;
                        }
                    }
                }


                mySkin.sharedMesh = new Mesh();
                mySkin.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
                mySkin.bones = boneList.ToArray();
                mySkin.sharedMaterial = newSkin.sharedMaterial;

                // If a replacement texture id is set while a non-basic set is current, the cached
                // texture is used when present and _texture otherwise; without a replacement, a
                // null _texture falls back to the weapon's own main texture.
                Texture tempT = _texture;

                if (m_curGodWeaponTextureAsset != null && m_curWeapon != m_basicWeapon)
                {
                    if (m_dictWeaponTexture.ContainsKey(m_curGodWeaponTextureAsset))
                    {
                        tempT = m_dictWeaponTexture[m_curGodWeaponTextureAsset];
                    }
                }
                else if (_texture == null)
                {
                    tempT = newSkin.sharedMaterial.mainTexture;
                }

                // Set through a property block, so the shared material itself is not changed.
                MaterialPropertyBlock tempBlock = new MaterialPropertyBlock();
                mySkin.GetComponent<Renderer>().GetPropertyBlock(tempBlock);
                tempBlock.SetTexture("_MainTex", tempT);
                mySkin.GetComponent<Renderer>().SetPropertyBlock(tempBlock);
            }

            m_listRender.Add(mySkin);

            obj.transform.SetParent(transLocal);
            obj.SetActive(false);
            transLocal.gameObject.SetActive(true);
        }

        /// <summary>
        /// Moves the object and all its descendants, inactive ones included, to
        /// Layer_ModelTextureTemp.
        /// </summary>
        void SetFashionWeaponLayer(GameObject obj)
        {
            obj.layer = CameraLayer.Layer_ModelTextureTemp;
            Transform[] allTrans = obj.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allTrans.Length; i++)
            {
                allTrans[i].gameObject.layer = CameraLayer.Layer_ModelTextureTemp;

            }
        }

        #region Update/LateUpdate
        /// <summary>
        /// After the base update, keeps the arrow 1.6 units above m_mainTrans while it is active.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (bActiveArrow && arrowTrans != null)
            {
                Vector3 temp = m_mainTrans.position;
                temp.y += 1.6f;
                arrowTrans.position = temp;
            }
        }

        public override void LoadFinishedEx(string strAssetID, UnityEngine.Object obj)
        {
        }

        //如果不带武器的话，就是用本来avatar的renderer
        void InitRender()
        {
            // Adds the first renderer under the base part; GetComponentInChildren can return null,
            // which the list then holds and MakeWhite and MakeRedWhite skip.
            if (m_partBase != null)
            {
                m_listRender.Add(m_partBase.GetComponentInChildren<Renderer>());
            }
        }

        /// <summary>
        /// 设置整个avatar的render显示状态
        /// </summary>
        /// <param name="bRender"></param>
        public override void SetRender(bool bRender)
        {
            // After the base call, shows or hides weapons and the wing. The fashion set is used
            // when any of its weapons is active, otherwise m_curWeapon. Skinned points toggle
            // their skin_weapon holder, linked points the weapon object. A null dummy transform
            // returns at once, leaving the wing as it was. The wing follows bRender only when
            // tempWingHide is 0.
            base.SetRender(bRender);
            //如果当前有客户端武器，設置客戶端武器
            Dictionary<int, GameObject> weapon = m_curWeapon;
            foreach(KeyValuePair<int,GameObject> kv in  m_fashionWeapon)
            {
                if(kv.Value.activeSelf)
                {
                    weapon = m_fashionWeapon;
                    break;
                }
            }
            if (weapon!=null)
            {
                Transform tempTrans;
                foreach (int key in weapon.Keys)
                {
                    if (m_dictDumPointTrans.TryGetValue(key, out tempTrans))
                    {
                        if (tempTrans == null)
                        {
                            return;
                        }
                        Transform isContainSkin = tempTrans.parent.Find("skin_weapon");
                        if (isContainSkin != null)
                        {
                            isContainSkin.gameObject.SetActive(bRender);
                        }
                        else
                        {
                            if (weapon[key].activeSelf != bRender)
                                weapon[key].SetActive(bRender);
                        }
                    }
                }
            }

            if (tempWingHide == 0 && !string.IsNullOrEmpty(m_curAssetID) && m_curWingObj != null)
            {
                if (m_curWingObj.activeSelf != bRender)
                    m_curWingObj.SetActive(bRender);
            }

            return;
        }

        public override void LateUpdate()
        {
        }
        #endregion
        #endregion

        #region attach&detach equipment
        /// <summary>
        /// Tries strName as a path under each recorded point object in key order and returns the
        /// first hit, or null when none has it.
        /// </summary>
        public Transform GetChildByName(string strName)
        {
            Transform temp = null;
            foreach (int key in m_dictPointTrans.Keys)
            {
                temp = m_dictPointTrans[key].transform.Find(strName);
                if (temp != null)
                    return temp;
            }
            return temp;
        }

        /// <summary>
        /// Moves tf under the dummy for partType, copying the dummy's world position, rotation and
        /// local scale, then lets OnDumPointChange update the recorded fashion path. A partType
        /// without a dummy leaves tf where it is.
        /// </summary>
        bool TransToDumPoint(Transform tf, int partType)
        {
            if (tf == null)
                return false;

            Transform dumPoint;

            if (m_dictDumPointTrans.TryGetValue(partType, out dumPoint))
            {
                tf.SetParent(dumPoint);
                tf.position = dumPoint.position;
                tf.rotation = dumPoint.rotation;
                tf.localScale = dumPoint.localScale;
                OnDumPointChange(partType, tf);
            }

            return false; //为了不让判断的代码多写几行
        }

        /// <summary>
        /// Keeps m_dicWeaponPath in step after a weapon moves, so ShowFashionWeapon can still find
        /// it: the first path of the current avatar that contains tf.name is removed and the path
        /// at the new point is added. The match is by substring, so a name like Sword also matches
        /// Sword_02.
        /// </summary>
        void OnDumPointChange(int to, Transform tf)
        {
            #region 防止时装穿幫
            if (m_NowAvatar == null)
                return;

            int fasionID = m_NowAvatar.nTemplateID;
            string path = GetWeaponPath(to, tf);//將path生成出來

            Dictionary<int, List<string>> tmp_dicWeaponPath = m_dicWeaponPath;

            if (tmp_dicWeaponPath.ContainsKey(fasionID))
            {
                for (int i = 0; i < tmp_dicWeaponPath[fasionID].Count; i++)
                {
                    if (tmp_dicWeaponPath[fasionID][i].Contains(tf.name))
                    {
                        tmp_dicWeaponPath[fasionID].RemoveAt(i);
                        m_dicWeaponPath[fasionID].Add(path);
                        break;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds the same path form InitModelPoint records: for a skinned point the bone path
        /// without its last part plus /skin_weapon, otherwise the bone path plus / and tf.name. An
        /// index that is not a dummy point gives an empty string.
        /// </summary>
        private string GetWeaponPath(int pointKey, Transform tf)
        {
            string path = "";
            Transform tempTrans;
            if (m_dictDumPointTrans.TryGetValue(pointKey, out tempTrans))
            {
                Transform isContainSkin = tempTrans.parent.Find("skin_weapon");
                if (isContainSkin != null)
                {
                    string[] allPathS = AvatarDefine.partBoneNameList[m_nAvatarType, pointKey].Split('/');

                    string pathTemp = "";

                    for (int i = 0; i < allPathS.Length - 1; i++)
                    {
                        if (i == 0)
                        {
                            pathTemp += allPathS[i];
                        }
                        else
                        {
                            pathTemp = pathTemp + "/" + allPathS[i];
                        }
                    }

                    path = pathTemp + "/" + isContainSkin.name;
                }
                else
                {
                    path = AvatarDefine.partBoneNameList[m_nAvatarType, pointKey] + "/" + tf.name;
                }
            }
            return path;
        }


        public void OnSwopInheritAvatar(EntityBase swopEntity)
        {
        }

        


        #region weapon operation

        //暂时就是武器丢到虚拟点，战斗流程中调用
        public override void ResetWeapon()
        {
            //avatar上武器的 挂接点-模型 列表
            m_dictAttachPointTrans.Clear();
            // Each recorded point object is moved back onto the dummy for its own key.
            Transform tempTrans = null;

            foreach (int key in m_dictPointTrans.Keys)
            {
                tempTrans = m_dictPointTrans[key];
                if (tempTrans != null)
                {
                    if (TransToDumPoint(tempTrans, key))
                    {
                        m_dictAttachPointTrans.Add(key, tempTrans);
                    }
                }
            }
            base.SetDoEventReturnFlag(false);
        }

        //关卡中捡到的武器能还原成默认武器
        public override void RestoreWeapon()
        {
            // Hides the current weapons and shows the character's own. For a relic weapon it sends
            // MSG_CHANGE_FIELD_SKILL_EFFECT to the parent for each ability id with the value 1 and
            // then forgets it; ResetWeapon returns the point objects to their dummies.
            if(m_curWeapon != null)
            {
                foreach (GameObject weapon in m_curWeapon.Values)
                {
                    if (weapon.activeSelf)
                        weapon.SetActive(false);
                }
            }
            if(m_basicWeapon != null)
            {
                m_curWeapon = m_basicWeapon;
                foreach (GameObject weapon in m_curWeapon.Values)
                {
                    if (!weapon.activeSelf)
                        weapon.SetActive(true);
                }
            }
            if(m_curRelicWeapon != null)
            {
                int effectsCount = m_curRelicWeapon.m_listAbilityID.Count;
                for (int i = 0; i < effectsCount; i++)
                    m_Parent.ProcessMsg<int, int>(MSG_CHANGE_FIELD_SKILL_EFFECT, m_curRelicWeapon.m_listAbilityID[i], 1, MsgDispatchDir.MSG_DIR_FROM_SELF);
                m_curRelicWeapon = null;
            }

            ResetWeapon();
        }

        /// <summary>
        /// 挂接点交换
        /// </summary>
        /// <param name="from">原挂接点</param>
        /// <param name="to">目标挂接点</param>
        public void WeaponHandChange(int from, int to)
        {
            // Moves the object attached at from onto the dummy at to; a from point with nothing
            // attached only logs a warning.
            Transform fromTrans = null;
            if (!m_dictAttachPointTrans.TryGetValue(from, out fromTrans))
            {
                LSLog.LogWarning("WeaponHandChange from " + (from) + " to " + (to));
            }
            else
            {

                if (TransToDumPoint(fromTrans, to))
                {
                    if (m_dictAttachPointTrans.ContainsKey(from))
                    {
                        m_dictAttachPointTrans.Remove(from);
                    }

                    if (!m_dictAttachPointTrans.ContainsKey(to))
                    {
                        m_dictAttachPointTrans.Add(to, fromTrans);
                    }
                }
            }
        }
        #endregion

        #region avatar model
        /// <summary>
        /// Applies one change to the base part: CHANGE_SKIN swaps its mesh, CHANGE_TEXTURE its main
        /// texture, CHANGE_COLOR parses an r;g;b string; any other type does nothing.
        /// </summary>
        public void ChangeBase(PartChangeType changeType, string strIndex)
        {
            if (changeType == PartChangeType.CHANGE_SKIN)
            {
                obj_Change(m_partBase.transform, strIndex);
            }
            else if (changeType == PartChangeType.CHANGE_TEXTURE)
            {
                obj_ChangeMaterialTexture(m_partBase.transform, strIndex);
            }
            else if (changeType == PartChangeType.CHANGE_COLOR)
            {
                obj_ChangeRendererColor(m_partBase.transform, strIndex);
            }
        }

        /// <summary>
        /// Same for the object recorded at a point: CHANGE_LINK replaces the object, CHANGE_SKIN
        /// its mesh, CHANGE_TEXTURE its texture; a point with no recorded object is ignored.
        /// </summary>
        public void ChangePoint(ModelPartType partType, PartChangeType changeType, string strResourceIndex)
        {
            Transform tempTrans;
            if (m_dictPointTrans.TryGetValue((int)partType, out tempTrans))
            {
                if (changeType == PartChangeType.CHANGE_LINK)
                {
                    Transform transOld = tempTrans;
                    obj_ChangeLink(transOld, strResourceIndex);
                }
                else if (changeType == PartChangeType.CHANGE_SKIN)
                {
                    obj_Change(tempTrans, strResourceIndex);
                }
                else if (changeType == PartChangeType.CHANGE_TEXTURE)
                {
                    obj_ChangeMaterialTexture(tempTrans, strResourceIndex);
                }
            }
        }

        /// <summary>
        /// Swaps obj's skinned mesh for the one under the Skin child of a fresh asset instance,
        /// binding it to this model's bones by name, and destroys the temporary instance at the
        /// end. An uncached asset is logged and nothing changes.
        /// </summary>
        void obj_Change(Transform obj, string param)
        {
            AssetManager tempAssetManager = WorldManager.Instance ().GetLayer<AssetLayer>().GetManager();
            UnityEngine.Object _GameObject = tempAssetManager.UseCachedObj (param);
            if (_GameObject == null)
            {
                LSLog.LogError(string.Format("tempID：{0};AvatarComp:ChangeSkin:RealModle:{1}'s asset is null!",m_trunk.TemplateID, param));
                return;
            }
            GameObject _ObjSR = UnityEngine.Object.Instantiate(_GameObject) as GameObject;

            Transform tBone = _ObjSR.transform.Find("Skin");
            SkinnedMeshRenderer _SkinnedMeshRenderer = tBone.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (_SkinnedMeshRenderer == null)
                return;
            List<CombineInstance> combineInstances = new List<CombineInstance>();

            List<Transform> boneList = new List<Transform>();

            foreach (Transform bone in _SkinnedMeshRenderer.bones)
            {
                String boneName = bone.name;
                foreach (KeyValuePair<string, Transform> kv in m_dictBonesTrans)
                {
                    if (!boneName.Equals(kv.Key))
                    {
                        continue;
                    }
                    else
                    {
                        boneList.Add(kv.Value);
                        break;
                    }
                }
            }
            SkinnedMeshRenderer _objskin = obj.GetComponent<SkinnedMeshRenderer>();
            _objskin.sharedMesh = _SkinnedMeshRenderer.sharedMesh;
            _objskin.bones = boneList.ToArray();
            DestroyImmediate(_ObjSR);
        }

        /// <summary>
        /// Replaces a linked object with a new instance of the asset at the same parent, position,
        /// rotation and local scale.
        /// </summary>
        void obj_ChangeLink(Transform objOld, object param)
        {
            AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            UnityEngine.Object _GameObject = tempAssetManager.UseCachedObj ((string)param);

            GameObject _ObjSR = UnityEngine.Object.Instantiate (_GameObject) as GameObject;
            Transform transNew = _ObjSR.transform;
            transNew.SetParent(objOld.parent);
            transNew.position = objOld.position;
            transNew.rotation = objOld.rotation;
            transNew.localScale = objOld.localScale;
            // The point map is moved to the new transform before the old object is destroyed.
            ReplacePointTrans(objOld, transNew);
            DestroyImmediate(objOld.gameObject);
            objOld = transNew;
        }
        /// <summary>
        /// Keys are gathered first and rewritten afterwards because changing a Dictionary while
        /// enumerating it throws InvalidOperationException. Every key that pointed at the old
        /// transform is redirected, not only the first.
        /// </summary>
        private void ReplacePointTrans(Transform oldTrans, Transform newTrans)
        {
            List<int> keys = new List<int>();
            foreach (KeyValuePair<int, Transform> kv in m_dictPointTrans)
            {
                if (kv.Value == oldTrans)
                    keys.Add(kv.Key);
            }
            for (int i = 0; i < keys.Count; i++)
                m_dictPointTrans[keys[i]] = newTrans;
        }
        /// <summary>
        /// Reads the texture from the world's asset layer cache and assigns it through
        /// Renderer.material, which gives the renderer its own material instance; an uncached
        /// texture is logged and the material is left unchanged.
        /// </summary>
        void obj_ChangeMaterialTexture(Transform obj, object param)
        {
            AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            Texture tex = tempAssetManager.UseCachedObj (param as String) as Texture2D;
            if (tex == null)
            {
                Debug.LogError("ChangeTexture:" + param as String);
                return;
            }
            obj.GetComponent<Renderer>().material.mainTexture = tex;
            if(tex == null)
                Debug.LogError("ChangeTexture:" + param as String);
        }

        /// <summary>
        /// Sets _SSSTex through a property block; an empty name or an uncached texture leaves it
        /// unchanged.
        /// </summary>
        void obj_ChangeMaterialShadowTex(Transform obj, object param)
        {
            if (string.IsNullOrEmpty(param as string))
                return;

            AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            Texture tex = tempAssetManager.UseCachedObj (param as String) as Texture2D;
            if (tex == null)
            {
                Debug.LogError("ChangeTexture:" + param as String);
                return;
            }
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_SSSTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeTexture:" + param as String);
        }

        /// <summary>
        /// Sets _ILMTex through a property block; an empty name or an uncached texture leaves it
        /// unchanged.
        /// </summary>
        void obj_ChangeMaterialILMTex(Transform obj, object param)
        {
            if (string.IsNullOrEmpty(param as string))
                return;

            AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            Texture tex = tempAssetManager.UseCachedObj (param as String) as Texture2D;
            if (tex == null)
            {
                Debug.LogError("ChangeTexture:" + param as String);
                return;
            }
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_ILMTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeTexture:" + param as String);
        }

        /// <summary>
        /// Sets _SpecularTex through a property block; an empty name or an uncached texture leaves
        /// it unchanged.
        /// </summary>
        void obj_ChangeMaterialSpecularTex(Transform obj, object param)
        {
            if (string.IsNullOrEmpty(param as string))
                return;

            AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            Texture tex = tempAssetManager.UseCachedObj (param as String) as Texture2D;
            if (tex == null)
            {
                Debug.LogError("ChangeSpecularTexture:" + param as String);
                return;
            }
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            obj.GetComponent<Renderer>().GetPropertyBlock(mpb);
            mpb.SetTexture("_SpecularTex", tex);
            obj.GetComponent<Renderer>().SetPropertyBlock(mpb);
            if (tex == null)
                Debug.LogError("ChangeSpecularTexture:" + param as String);
        }

        /// <summary>
        /// Parses an r;g;b string, so "1;0.5;0" gives Color(1, 0.5, 0), and sets it on every
        /// material of the first MeshRenderer under obj. A string with other than three parts is
        /// ignored; float.Parse uses the current culture and throws on text that is not a number.
        /// </summary>
        void obj_ChangeRendererColor(Transform obj, object param)
        {
            MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer>();
            if (renderer != null)
            {
                string[] color = (param as string).Split(';');
                if (color.Length == 3)
                {
                    float r = float.Parse(color[0]);
                    float g = float.Parse(color[1]);
                    float b = float.Parse(color[2]);
                    Color newColor = new Color(r, g, b);
                    foreach (Material mat in renderer.materials)
                    {
                        mat.color = newColor;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the arrow from the cached RUP_Avatar_Arrow asset on first use and reuses it
        /// afterwards. If the asset is not cached the call returns before the flag is stored, so
        /// Update keeps its previous arrow state.
        /// </summary>
        public void SetActiveArrow(bool bflag)
        {
            if (bflag && arrowTrans == null)
            {
                AssetManager tempAssetManager = WorldManager.Instance ().GetLayer<AssetLayer>().GetManager();
                UnityEngine.Object _GameObject = tempAssetManager.UseCachedObj ("RUP_Avatar_Arrow");
                if (_GameObject == null)
                    return;
                GameObject setobj = UnityEngine.Object.Instantiate (_GameObject) as GameObject;
                arrowTrans = setobj.transform;
                Vector3 temp = m_mainTrans.position;
                temp.y += 1.6f;
                arrowTrans.position = temp;
            }

            bActiveArrow = bflag;

            if (arrowTrans != null && arrowTrans.gameObject.activeSelf != bflag)
                arrowTrans.gameObject.SetActive(bflag);
        }
        #endregion
        #region destroy
        /// <summary>
        /// After the base teardown, releases every asset this component registered with
        /// AddToUsedAssets.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            AssetManager.UnloadAndRemoveUsedAsset(this);
        }

        /// <summary>
        /// Clears the attach and dummy maps and destroys every recorded point object;
        /// Object.Destroy takes effect at the end of the frame.
        /// </summary>
        public void DestoryPointTrans()
        {
            m_dictAttachPointTrans.Clear();

            m_dictDumPointTrans.Clear();
            foreach (KeyValuePair<int, Transform> variable in m_dictPointTrans)
            {
                if (variable.Value != null)
                    UnityEngine.Object.Destroy(variable.Value.gameObject);
            }
            m_dictPointTrans.Clear();
        }

        /// <summary>
        /// Destroys every fashion effect of every avatar id and empties the map, so
        /// ChangeFashionEffect builds them again on next use.
        /// </summary>
        private void DestoryFashionEffect()
        {
            foreach(List<GameObject> effectList in m_dicFashionEffect.Values)
            {
                if(effectList != null)
                {
                    for(int i =0; i < effectList.Count; i++)
                    {
                        if(effectList[i] != null)
                        {
                            UnityEngine.Object.Destroy(effectList[i]);
                        }
                    }
                }
            }
            m_dicFashionEffect.Clear();
        }
        #endregion


        /// <summary>
        /// Only moves renderers between the SelfHide and SelfCharacter layers; materials stay as
        /// they are. Null renderers are logged and skipped.
        /// </summary>
        public void MakeRedWhite(bool bMakeRedWhite)
        {
            if (bMakeRedWhite)
            {
                int nCount = m_listRender.Count;
                for (int i = 0; i < nCount; i++)
                {
                    if (m_listRender[i] == null)
                    {
                        LSLog.LogWarning("MakeRedWhite no render");
                        continue;
                    }
                     
                    m_listRender[i].gameObject.layer = CameraLayer.Getlayer(CameraLayer.SelfHide);
                }
            }
            else
            {
                for (int i = 0; i < m_listRender.Count; i++)
                {
                    if (m_listRender[i] == null)
                    {
                        LSLog.LogWarning("MakeRedWhite no render");
                        continue;
                    }
                    m_listRender[i].gameObject.layer = CameraLayer.Getlayer(CameraLayer.SelfCharacter);
                }


            }
        }

        //shadow
        public void MakeWhite(bool bMakeWhite)
        {
            // Switching on saves each renderer's material instance and layer by index, then gives
            // it WhiteMaterial and LasrSecondRenderLayer. Switching off restores indices present
            // in both the renderer list and the saved array and drops the saved materials; with
            // nothing saved it does nothing.
            if (bMakeWhite)
            {
                int nCount = m_listRender.Count;
                _originalMaterial = new Material[nCount];
                _originalLayer = new int[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    if (m_listRender[i] == null)
                    {
                        continue;
                    }
                    _originalMaterial[i] = m_listRender[i].material;
                }

                for (int i = 0; i < nCount; i++)
                {
                    if (m_listRender[i] == null)
                    {
                        continue;
                    }
                    //黑色世界中不要问为什么不用shader变色，ta们也不会告诉你
                    m_listRender[i].material = WhiteMaterial;
                    _originalLayer[i] = m_listRender[i].gameObject.layer;
                    m_listRender[i].gameObject.layer = CameraLayer.Getlayer(CameraLayer.LasrSecondRenderLayer);

                }
            }
            else
            {
                if (_originalMaterial == null)
                    return;

                int nOrignalMaterialLength = _originalMaterial.Length;
                for (int i = 0; i < m_listRender.Count && i < nOrignalMaterialLength; i++)
                {
                    if (m_listRender[i] == null)
                    {
                        continue;
                    }
                    m_listRender[i].material = _originalMaterial[i];
                    m_listRender[i].gameObject.layer = _originalLayer[i];
                }
                _originalMaterial = null;
            }
        }

        #region avatar

        /// <summary>
        /// Starts a switch to an avatar, only for a CharacterEntity parent and a known avatar id.
        /// Head and hair come from a head;hair string, so "12;34" sets HEAD to 12 and HAIR to 34.
        /// For a dress avatar with FASHION_STATE 1 the hero's default avatar is used instead and
        /// the basic weapons become current; otherwise FASHION_ID records the request. Dress
        /// avatars also set the portrait icon attributes from the avatar finally chosen.
        /// </summary>
        public void ChangeAvatar(int _iAvatarId)
        {
            if (m_Parent as CharacterEntity == null)
                return;

            GameData.AvatarTemplate avatarData = m_AvatarData.GetAvatarInfoById(_iAvatarId);
            if (avatarData == null)
                return;

            if (avatarData.nCharactHead != "0" && !string.IsNullOrEmpty(avatarData.nCharactHead))
            {
                string[] headAndHair = avatarData.nCharactHead.Split(';');
                m_trunk.SetAttrStr(AttrID.HEAD, headAndHair[0]);
                m_trunk.SetAttrStr(AttrID.HAIR, headAndHair[1]);
            }

            if (avatarData.bIsDress)
            {
                bool bIsHide = m_trunk.GetAttrDouble(AttrID.FASHION_STATE) == 1;
                if (bIsHide)
                {
                    GameData.HeroTplData heroData = GameData.DataLayer.Instance.entityTempData.GetheroTempData(avatarData.HeroTplId);
                    avatarData = m_AvatarData.GetAvatarInfoById(heroData.m_DefaultAvatar);
                    if (avatarData == null)
                        return;
                    m_curWeapon = m_basicWeapon;

                }
                else
                {
                    m_trunk.SetAttrDouble(AttrID.FASHION_ID, _iAvatarId);
                }

                m_trunk.SetAttrStr(AttrID.PORTRAIT_ICON, avatarData.stricon);
                m_trunk.SetAttrStr(AttrID.PORTRAIT_ICON_ATLAS, avatarData.strIconAtlas);
            }

            // Stored before preloading so OnAvatarLoadOK knows what to apply once the loader
            // finishes; IsAvatarOK reports false until then.
            m_ChangingAvatar = avatarData;
            //动态加载，异步加载的结果放到后处理的地方

            avatarData.PreLoad(WorldManager.Instance().GetCurCopy().cAvatarLoad);

            WorldManager.Instance().GetCurCopy().cAvatarLoad.AcitvePreLoad();
        }

        /// <summary>
        /// Same pending-avatar flow without touching attributes; ignoreHideFashion true shows the
        /// requested avatar even when FASHION_STATE is 1.
        /// </summary>
        public void ChangeAvatarForShow(int _iAvatarId, bool ignoreHideFashion)
        {
            if (m_Parent as CharacterEntity == null)
                return;

            GameData.AvatarTemplate avatarData = m_AvatarData.GetAvatarInfoById(_iAvatarId);

            if (avatarData == null)
            {
                return;
            }

            if (m_trunk.GetAttrDouble(AttrID.FASHION_STATE) == 1 && !ignoreHideFashion)
            {
                GameData.HeroTplData heroData = GameData.DataLayer.Instance.entityTempData.GetheroTempData(avatarData.HeroTplId);
                avatarData = m_AvatarData.GetAvatarInfoById(heroData.m_DefaultAvatar);
                if (avatarData == null)
                    return;
                m_curWeapon = m_basicWeapon;
            }

            m_ChangingAvatar = avatarData;
            //动态加载，异步加载的结果放到后处理的地方

            avatarData.PreLoad(WorldManager.Instance().GetCurCopy().cAvatarLoad);

            WorldManager.Instance().GetCurCopy().cAvatarLoad.AcitvePreLoad();
        }

        /// <summary>
        /// Swaps the main model through m_trunk, clears the maps that InitOrigAvatar fills with
        /// Add, and rebuilds everything for the new model. The hero template look from
        /// InitOrigAvatar is applied first and the avatar's real model or texture on top. Both "0"
        /// and "n" mean not set.
        /// </summary>
        void ChangeAvatarMainModel(GameData.AvatarTemplate _avatar)
        {
            m_trunk.ChangeMainAssert(_avatar.strMainAssetID);

            m_dictDumPointTrans.Clear();
            m_dictBonesTrans.Clear();
            m_dictPointTrans.Clear();
            m_listRender.Clear();
            m_dictAttachPointTrans.Clear();

            InitOrigAvatar();

            if (m_ChangingAvatar.strRealModelID != "0" && m_ChangingAvatar.strRealModelID != "n")
            {
                ChangeAvatarRealModel(m_ChangingAvatar);
            }
            else if (m_ChangingAvatar.strMainTexture != "0" && m_ChangingAvatar.strMainTexture != "n")
            {
                ChangeAvatarTexture(m_ChangingAvatar);
            }
        }

        /// <summary>
        /// Swaps the base mesh, then applies the avatar's four textures only when a main texture is
        /// set.
        /// </summary>
        void ChangeAvatarRealModel(GameData.AvatarTemplate _avatar)
        {
            ChangeBase(PartChangeType.CHANGE_SKIN, _avatar.strRealModelID);

            if (_avatar.strMainTexture != "0" && _avatar.strMainTexture != "n")
            {
                obj_ChangeMaterialTexture(m_partBase.transform, _avatar.strMainTexture);                    //更换主帖图
                obj_ChangeMaterialShadowTex(m_partBase.transform, _avatar.strShadowTexture);                   //更新SSS贴图
                obj_ChangeMaterialILMTex(m_partBase.transform, _avatar.strILMTexture);                         //更新ILM贴图
                obj_ChangeMaterialSpecularTex(m_partBase.transform, _avatar.strSpecularTexture);               //更新Specular贴图
            }
        }

        /// <summary>
        /// Texture-only avatar change on the base part, with no mesh swap.
        /// </summary>
        void ChangeAvatarTexture(GameData.AvatarTemplate _avatar)
        {
            //换贴图
            obj_ChangeMaterialTexture(m_partBase.transform, _avatar.strMainTexture);                    //更换主帖图
            obj_ChangeMaterialShadowTex(m_partBase.transform, _avatar.strShadowTexture);                   //更新SSS贴图
            obj_ChangeMaterialILMTex(m_partBase.transform, _avatar.strILMTexture);                         //更新ILM贴图
            obj_ChangeMaterialSpecularTex(m_partBase.transform, _avatar.strSpecularTexture);               //更新Specular贴图
        }

        public void OnAvatarLoadOK()
        {
            // With no pending avatar it only re-applies the current avatar's fashion effects.
            // Otherwise it commits the pending avatar, preferring a main model change, then a real
            // model, then a texture, refreshes fashion effects and weapons, clears the pending
            // state and sends MSG_STAND.
            if (m_ChangingAvatar == null)
            {
                if (m_NowAvatar == null)
                    return;
                //少加载了一套avatar的资源
                ChangeFashionEffect(m_NowAvatar.nTemplateID);
                return;
            }
            
            if (m_ChangingAvatar == null)
                return;

            m_NowAvatar = m_ChangingAvatar;
            if (m_ChangingAvatar.strMainAssetID != "0" && m_ChangingAvatar.strMainAssetID != "n")
            {
                ChangeAvatarMainModel(m_ChangingAvatar);
            }
            else if (m_ChangingAvatar.strRealModelID != "0" && m_ChangingAvatar.strRealModelID != "n")
            {
                ChangeAvatarRealModel(m_ChangingAvatar);
            }
            else if (m_ChangingAvatar.strMainTexture != "0" && m_ChangingAvatar.strMainTexture != "n")
            {
                ChangeAvatarTexture(m_ChangingAvatar);
            }
            int tempID = m_NowAvatar.nTemplateID;
            ChangeFashionEffect(tempID);
            // Runs after the model swap because ShowFashionWeapon needs the new model's dummies
            // and skin holders in the maps.
            CheckFashionWeapon();
            // Cleared last, so IsAvatarOK turns true only once the avatar and its weapons are
            // applied.
            m_ChangingAvatar = null;

            m_trunk.ProcessMsg(MSG_STAND, MsgDispatchDir.MSG_DIR_FROM_SELF);
            SetDoEventReturnFlag(false);
        }

        /// <summary>
        /// Leaves a replacement weapon alone. Otherwise no avatar, the default avatar or
        /// FASHION_STATE 1 use the character's own weapons, and any other avatar uses its fashion
        /// weapons.
        /// </summary>
        void CheckFashionWeapon()
        {
            if (m_curWeaponMainAsset != null)
                return;

            bool bIsHide = m_trunk.GetAttrDouble(AttrID.FASHION_STATE) == 1;

            if (m_NowAvatar == null || m_NowAvatar.bIsDefautl || bIsHide)
            {
                UseMainWeapon();
            }
            else
            {
                ShowFashionWeapon();
            }
        }

        /// <summary>
        /// Passes false to Visible for every fashion weapon.
        /// </summary>
        private void HideFashionWeapon()
        {
            foreach (KeyValuePair<int, GameObject> kv in m_fashionWeapon)
            {
                kv.Value.Visible(false);
            }
        }

        /// <summary>
        /// Passes false to Visible for every basic weapon, if they exist.
        /// </summary>
        private void HideBaseWeapon()
        {
            if (m_basicWeapon != null)
            {
                foreach (KeyValuePair<int, GameObject> kv in m_basicWeapon)
                {
                    kv.Value.Visible(false);
                }
            }
        }

        /// <summary>
        /// Shows the current avatar's fashion weapons and hides other avatars' linked ones.
        /// Replacement texture and effects are cleared and base weapons hidden first. The first
        /// time an avatar id is seen its model points are instantiated, attached and their paths
        /// recorded; an uncached asset returns from the whole method. The recorded paths are then
        /// resolved under m_trans to rebuild the point and attach maps and m_fashionWeapon.
        /// </summary>
        private void ShowFashionWeapon()
        {
            m_curGodWeaponTextureAsset = null;
            m_curGodWeaponEffectAsset = null;
            m_curGodWeaponEffectAsset2 = null;
            HideBaseWeapon();
            m_curWeaponMainAsset = null;

            int id = m_NowAvatar.nTemplateID;
            GameData.AvatarTemplate data = m_AvatarData.GetAvatarInfoById(id);

            if (!m_dicWeaponPath.ContainsKey(id))
            {
                List<string> weaponPath = new List<string>();
                List<string> skinweaponPath = new List<string>();

                Transform tempTrans = null;
                for (int i = 0; i < data.listModelPoint.Count; i++)
                {
                    GameData.stModelPoint modelPoint = data.listModelPoint[i];
                    if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out tempTrans))
                    {
                        if (tempTrans == null)
                        {
                            // A null dummy records empty lists for this avatar, so later calls do
                            // not try to build it again.
                            weaponPath.Clear();
                            skinweaponPath.Clear();
                            break;
                        }
                        AssetManager tempAssetManager = WorldManager.Instance ().GetLayer<AssetLayer>().GetManager();
                        UnityEngine.Object obj_model = tempAssetManager.UseCachedObj (modelPoint.strRes);
                        if (obj_model == null)
                            return;
                        GameObject objTemp = Instantiate(obj_model) as GameObject;

                        Transform isContainSkin = tempTrans.parent.Find("skin_weapon");
                        if (isContainSkin != null)
                        {
                            string[] allPathS = AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey].Split('/');

                            string pathTemp = "";

                            for (int j = 0; j < allPathS.Length - 1; j++)
                            {
                                if (j == 0)
                                {
                                    pathTemp += allPathS[j];
                                }
                                else
                                {
                                    pathTemp = pathTemp + "/" + allPathS[j];
                                }
                            }



                            weaponPath.Add(pathTemp + "/" + isContainSkin.name);
                            skinweaponPath.Add(modelPoint.strRes);


                            InitPointSkin(isContainSkin, objTemp);

                        }
                        else
                        {
                            weaponPath.Add(AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey] + "/" + objTemp.name);
                            InitPointLink(modelPoint.nKey, objTemp, tempTrans);
                        }
                    }
                }

                if (!m_dicWeaponPath.ContainsKey(id))
                    m_dicWeaponPath.Add(id, weaponPath);
                else
                    m_dicWeaponPath[id] = weaponPath;


                if (!m_dicSkinWeapon.ContainsKey(id))
                {
                    m_dicSkinWeapon.Add(id, skinweaponPath);
                }
                else
                {
                    m_dicSkinWeapon[id] = skinweaponPath;
                }

            }
//////////换武器
            foreach (int i in m_dicWeaponPath.Keys)
            {
                // Only the current avatar's paths are resolved; a path counts for a point only
                // when its object sits directly under that point's dummy.
                if (i == id)
                {
                    List<string> weaponPath = new List<string>();
                    List<string> skinweaponPath = new List<string>();
                    weaponPath = m_dicWeaponPath[i];
                    skinweaponPath = m_dicSkinWeapon[i];
                    int k = 0;
                    m_dictAttachPointTrans.Clear();
                    m_dictPointTrans.Clear();
                    Dictionary<int, GameObject> fashionWeapon = new Dictionary<int, GameObject>();
                    Transform tempTrans = null;
                    for (int j = 0; j < data.listModelPoint.Count; j++)
                    {
                        GameData.stModelPoint modelPoint = data.listModelPoint[j];
                        if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out tempTrans))
                        {
                            foreach (string path in weaponPath)
                            {
                                Transform temp = m_trans.Find(path);
                                if (temp != null && temp.parent == tempTrans)
                                {
                                    m_dictAttachPointTrans.Add(modelPoint.nKey, temp);
                                    m_dictPointTrans.Add(modelPoint.nKey, temp);
                                    fashionWeapon.Add(modelPoint.nKey, temp.gameObject);
                                    break;
                                }
                            }
                        }
                    }

                    if (fashionWeapon.Count > 0)
                    {
                        m_fashionWeapon = fashionWeapon;
                        m_curWeapon = fashionWeapon;
                    }

                    foreach (string str in weaponPath)
                    {
                        Transform objTemp = m_trans.Find(str);
                        if (objTemp != null)
                        {
                            // Skin holders are shared between avatars, so a skinned path is
                            // re-skinned from the resource recorded at the same position in
                            // skinweaponPath; linked objects are simply made visible.
                            if (str.Contains("skin_weapon"))
                            {
                                AssetManager tempAssetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
                                string equitAsset = skinweaponPath[k];
                                UnityEngine.Object _Asset = tempAssetManager.UseCachedObj(equitAsset);
                                if (_Asset != null)
                                {
                                    GameObject _GameObject = UnityEngine.Object.Instantiate(_Asset) as GameObject;
                                    ChangePointSkin(objTemp, _GameObject);
                                }
                            }
                            else
                            {
                                objTemp.gameObject.Visible(true);
                            }
                        }
                        // k counts only skinned paths, so it stays aligned with skinweaponPath.
                        if (str.Contains("skin_weapon"))
                            k++;
                    }
                }
                else
                {
                    // Linked objects of other avatars are hidden; shared skin holders are left to
                    // the current avatar's re-skin.
                    List<string> weaponPath = new List<string>();
                    weaponPath = m_dicWeaponPath[i];
                    foreach (string str in weaponPath)
                    {
                        Transform objTemp = m_trans.Find(str);
                        if (objTemp != null)
                        {
                            if (!str.Contains("skin_weapon"))
                            {
                                objTemp.gameObject.Visible(false);
                            }
                        }
                    }
                }
            }

            m_trunk.ProcessMsg(MSG_MODEL_CHANGED, MsgDispatchDir.MSG_DIR_FROM_SELF);
        }

        /// <summary>
        /// Falls back to the character's own weapons when no avatar has been applied yet.
        /// </summary>
        public void UseFashionWeapon()
        {
            if (m_NowAvatar == null)
            {
                UseMainWeapon();
            }
            else
            {
                ShowFashionWeapon();
            }
        }

        /// <summary>
        /// Builds a fashion id's effects once: each effect point's cached asset is instantiated
        /// under its dummy with a zero local pose, and only the root object is put on
        /// LasrSecondRenderLayer. Then every stored effect is made visible only if it belongs to
        /// fashionid, so switching avatars hides the others.
        /// </summary>
        void ChangeFashionEffect(int fashionid)
        {
            GameData.AvatarTemplate data = m_AvatarData.GetAvatarInfoById(fashionid);
            if (!m_dicFashionEffect.ContainsKey(fashionid))
            {
                List<GameObject> tempEffect = new List<GameObject>();
                Transform tempTrans = null;
                for (int i = 0; i < data.listEffectPoint.Count; i++)
                {
                    GameData.stModelPoint modelPoint = data.listEffectPoint[i];
                    if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out tempTrans))
                    {
                        if (tempTrans != null)
                        {
                            AssetManager tempAssetManager = WorldManager.Instance ().GetLayer<AssetLayer>().GetManager();
                            UnityEngine.Object obj_model = tempAssetManager.UseCachedObj (modelPoint.strRes);
                            if (obj_model != null)
                            {
                                GameObject objTemp = Instantiate(obj_model) as GameObject;
                                objTemp.transform.SetParent(tempTrans);
                                objTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                objTemp.transform.localPosition = Vector3.zero;
                                objTemp.transform.localScale = Vector3.one;
                                objTemp.gameObject.layer = CameraLayer.Getlayer(CameraLayer.LasrSecondRenderLayer);
                                tempEffect.Add(objTemp);
                            }
                        }
                    }
                }
                m_dicFashionEffect.Add(fashionid, tempEffect);
            }

            foreach (KeyValuePair<int, List<GameObject>> kv in m_dicFashionEffect)
            {
                List<GameObject> effects = kv.Value;
                bool flag = kv.Key == fashionid;
                for (int i = 0; i < effects.Count; i++)
                {
                    effects[i].Visible(flag);
                }
            }
        }

        /// <summary>
        /// Lighter re-skin for a holder InitPointSkin has already prepared: it needs an existing
        /// SkinnedMeshRenderer on transLocal, shares the weapon's mesh and material directly
        /// instead of combining submeshes, sets _MainTex to the weapon's texture, maps bones by
        /// name and destroys the temporary weapon instance.
        /// </summary>
        void ChangePointSkin(Transform transLocal, GameObject obj)
        {
            SkinnedMeshRenderer mySkin = transLocal.GetComponent<SkinnedMeshRenderer>();
            
            SkinnedMeshRenderer newSkin = obj.GetComponentInChildren<SkinnedMeshRenderer>();
            if (newSkin == null)
            {
                LSLog.LogError(obj.name + " 武器应该添加SkinnedMeshRenderer组件！");
                DestroyImmediate(obj);
                return;
            }

            List<Transform> boneList = new List<Transform>();

            foreach (Transform bone in newSkin.bones)
            {
                String boneName = bone.name;
                foreach (KeyValuePair<string, Transform> kv in m_dictBonesTrans)
                {
                    if (!boneName.Equals(kv.Key))
                    {
                        continue;
                    }
                    else
                    {
                        boneList.Add(kv.Value);
                        break;
                    }
                }
            }

            MaterialPropertyBlock tempBlock = new MaterialPropertyBlock();
            mySkin.GetComponent<Renderer>().GetPropertyBlock(tempBlock);
            tempBlock.SetTexture("_MainTex", newSkin.sharedMaterial.mainTexture);
            mySkin.GetComponent<Renderer>().SetPropertyBlock(tempBlock);

            mySkin.sharedMaterial = newSkin.sharedMaterial;
            mySkin.sharedMesh = newSkin.sharedMesh;
            mySkin.bones = boneList.ToArray();

            DestroyImmediate(obj);
        }

        /// <summary>
        /// 时装模型返回
        /// </summary>
        /// <returns></returns>
        public bool IsAvatarOK()
        {
            // True when no avatar change is waiting for its assets.
            if (m_ChangingAvatar != null)
                return false;
            else
                return true;
        }

        #endregion

        public GameData.BattleCopyItem GetCurRelicWeapon()
        {
            return m_curRelicWeapon;
        }

        /// <summary>
        /// Linear search of the basic weapon points; false when the list is null.
        /// </summary>
        private bool CheckBasicWeaponPoint(int key)
        {
            if(m_nBasicWeaponPoint != null)
            {
                for(int i = 0; i < m_nBasicWeaponPoint.Count; i++)
                {
                    if(m_nBasicWeaponPoint[i] == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Parses point;asset pairs separated by '|', with quotes removed: "1;a|2;b" gives {1: a,
        /// 2: b}. Items with fewer than two parts are skipped and extra parts ignored; a point that
        /// is not a number makes int.Parse throw, and a repeated point makes Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<int, string> GetWeaponAssetDic(string str)
        {
            Dictionary<int, string> temp = new Dictionary<int, string>();

            string[] temp1 = str.Replace("\"","").Split('|');
            for(int i = 0;i< temp1.Length; i++)
            {
                string[] tempweapon = temp1[i].Split(';');
                if (tempweapon.Length < 2)
                    continue;
                int iAffix = int.Parse(tempweapon[0]);
                string Asset = tempweapon[1];
                temp.Add(iAffix, Asset);
            }

            return temp;
        }
    }
}

#endregion
