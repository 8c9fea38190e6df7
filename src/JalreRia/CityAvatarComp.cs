/*
 * Builds and changes a city character's look. It locates the body, face, hair and numbered attach
 * points under the model through AvatarDefine path tables indexed by avatar type, indexes every
 * bone by name, and fastens weapon and effect models to those points. Init reads the template,
 * then PreloadPostInit creates the shader helper and runs InitOrigAvatar, which builds the basic
 * weapons through InitModelPoint. ChangeAvatar only queues assets and marks an avatar pending;
 * OnAvatarLoadOK later applies model, mesh, texture, animator, effects and fashion weapons.
 * ChangeWeapon switches between the basic group and groups cached per weapon asset string,
 * finishing in PreLoadWeaponOK.
 */
using System.Collections.Generic;
using System.Text;
using Backstreet;
using BattleVisual;
using GameData;
using Tableload;
using UnityEngine;
using Global;

namespace JalreRia
{
/// <summary>
/// Members used here but not declared, such as Parent, m_Parent, m_trans, m_vecPos, m_bCreated,
/// m_listRender, m_listTobeDelete, m_listParticleRender and RegisterMsg, come from CityAvatarBase.
/// </summary>
public class CityAvatarComp : CityAvatarBase
{
    /// <summary>
    /// Weapon transform per attach-point key, set by InitPointLink (the first object per key is
    /// kept) and rebuilt by ShowFashionWeapon. ResetWeapon moves these back onto their points, and
    /// DestoryPointTrans destroys their objects.
    /// </summary>
    private Dictionary<int, Transform> m_dictPointTrans = new Dictionary<int, Transform>();
    /// <summary>
    /// Where each weapon currently hangs, keyed by attach point. Unlike m_dictPointTrans,
    /// InitPointLink overwrites entries here, and WeaponHandChange moves an entry from one key to
    /// another.
    /// </summary>
    private Dictionary<int, Transform> m_dictAttachPointTrans = new Dictionary<int, Transform>();
    /// <summary>
    /// Attach-point transforms for keys 2 up to PartBoneChangeType.count minus one, filled by
    /// InitOrigAvatar. A key whose path is not found maps to null, so readers check for null. Add
    /// throws if the map is filled twice without being cleared.
    /// </summary>
    private Dictionary<int, Transform> m_dictDumPointTrans = new Dictionary<int, Transform>();

    /// <summary>
    /// Base body part, the node at column 0 of the path table. Its first renderer joins
    /// m_listRender, and its mesh is what ChangeBase replaces.
    /// </summary>
    private GameObject m_partBase = null;
    /// <summary>
    /// Face and hair nodes stay null when their paths are missing; ChangeBase and the face texture
    /// swap skip them then.
    /// </summary>
    private GameObject m_objFace = null;
    private GameObject m_objHair = null;
    /// <summary>
    /// Texture of the weapon mesh first seen at each skinned attach point. InitModelPoint records
    /// it once, and SetWeaponModel hands it to InitPointSkin when it rebinds a weapon at that
    /// point.
    /// </summary>
    private Dictionary<int, Texture> m_dictPointBaseTexture = new Dictionary<int, Texture>();

    /// <summary>
    /// Every transform under the model, inactive ones included, plus a by-name index of them.
    /// Weapon and mesh bones are matched against this index by name.
    /// </summary>
    private Transform[] m_listBonesTrans = null;
    private Dictionary<string, Transform> m_dictBonesTrans = new Dictionary<string, Transform>();

    /// <summary>
    /// Row index into AvatarDefine.partBoneNameList and partBoneNameList_86; it must be set before
    /// InitOrigAvatar reads the tables.
    /// </summary>
    private int m_nAvatarType = 0;

    /// <summary>
    /// Hero template read in Init. InitOrigAvatar casts it to HeroTplData, and its m_nIsSplitModel
    /// picks the path table for UI entities.
    /// </summary>
    private EntityTplData m_dataTpl;
    private string[] m_listBoneNames;
    /// <summary>
    /// Fashion avatar id used by CheckAvatar; 0 means none is chosen.
    /// </summary>
    private int fashionId;

    private float m_fMaxFadeLastTime = 1.0f;
    private float m_fCurFadeLastTime = 0.0f;

    /// <summary>
    /// MakeWhite(true) saves the material and layer of each m_listRender entry here by list index,
    /// and swaps in the white material.
    /// </summary>
    private Material[] _originalMaterial = null;
    private int[] _originalLayer = null;
    private Material WhiteMaterial = null;

    /// <summary>
    /// Avatar queued by ChangeAvatar and waiting for OnAvatarLoadOK; while it is set, IsAvatarOK
    /// returns false. m_NowAvatar is the avatar last applied.
    /// </summary>
    private AvatarTemplate m_ChangingAvatar = null;
    private AvatarTemplate m_NowAvatar = null;
    private AvatarData m_AvatarData;

    /// <summary>
    /// Weapon group shown now, keyed by attach point. It may be the very dictionary object held in
    /// m_basicWeapon, m_fashionWeapon or an entry of m_dictWeaponRes.
    /// </summary>
    private Dictionary<int, GameObject> m_curWeapon = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_fashionWeapon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Null while the basic or fashion weapon is in use. Otherwise it holds the raw weapon asset
    /// string, which is also the key of that group in m_dictWeaponRes.
    /// </summary>
    private string m_curWeaponMainAsset = null;
    private Dictionary<string, Dictionary<int, GameObject>> m_dictWeaponRes;
    /// <summary>
    /// Basic weapons built from the template, and below them the attach-point keys those weapons
    /// sit on, parsed in InitOrigAvatar.
    /// </summary>
    private Dictionary<int, GameObject> m_basicWeapon;
    private List<int> m_nBasicWeaponPoint;
    /// <summary>
    /// Attach point to asset ID for m_curWeaponMainAsset, as parsed by GetWeaponAssetDic.
    /// </summary>
    private Dictionary<int, string> m_curWeaponMainAssetDic = new Dictionary<int, string>();

    private string m_curAssetID = null;

    private List<GameObject> m_curEffectObjList = new List<GameObject>();
    private string m_curEffectAssetID = null;

    private string m_tempEffectAssetID = null;

    /// <summary>
    /// Fetched from the parent entity on the first ChangeAvatar call and reused after that.
    /// </summary>
    private CityEntityPreload m_preLoadCop = null;

    /// <summary>
    /// Clears part, bone, point and white-material state so a reused component starts Init from
    /// nothing; Init runs it before base.Init.
    /// </summary>
    private void Reset()
    {
        m_partBase = null;
        m_dictBonesTrans.Clear();
        m_listBonesTrans = null;
        m_nAvatarType = 0;
        m_fMaxFadeLastTime = 1.0f;
        m_fCurFadeLastTime = 0.0f;
        _originalMaterial = null;
        _originalLayer = null;
        WhiteMaterial = null;
        m_dictPointTrans.Clear();
        m_dictAttachPointTrans.Clear();
        m_dictDumPointTrans.Clear();
    }

    /// <summary>
    /// Reads the hero template and avatar type and fetches the asset manager and avatar data. It
    /// must run before PreloadPostInit, which needs m_assetManager for the white material's shader.
    /// </summary>
    public override void Init(System.Object obj)
    {
        Reset();
        base.Init(obj);
        // m_bCreated limits this registration to the first Init, while the preload message below
        // is registered on every call.
        if (!m_bCreated)
        {
            RegisterMsg((int)eMsgOperate.EM_HeroChangeModel, ResetWeapon);
            
            m_bCreated = true;
        }

        RegisterMsg<string>((int)eMsgInteractiveHue.EM_PreLoadOK, OnPreLoadOK);

        m_dataTpl = DataLayer.Instance.entityTempData.GetheroTempData(Parent.TemplateID);
       
        StrucCTblBuddy hero_tpl = tablemgr.Instance.g_oTblBuddy.Get(Parent.TemplateID);
        StrucCTblModel model_data = tablemgr.Instance.g_oTblModel.Get(hero_tpl.m_nModelID);
        // A UI entity uses the model table's high avatar type when it is above 0. For example, a
        // row holding 3 gives type 3 in the UI, but the template's nAvatarType for the same hero
        // in the city.
        if (model_data != null && model_data.m_nAvatarType_High > 0 && Parent.IsUIEntity)
        {
            m_nAvatarType = (int)model_data.m_nAvatarType_High;
        }
        else
        {
            m_nAvatarType = (int)m_dataTpl.nAvatarType;
        }

        m_assetManager = WorldManager.Instance().GetLayer<AssetLayer>().GetManager();

        m_AvatarData = DataLayer.Instance.avaterData;
    }

    /// <summary>
    /// Runs after preloading. The shader helper is created before InitOrigAvatar because that
    /// method swaps textures through it and skips them while it is null. Then the fade timer is set
    /// to full, the white material is built from the ModelColor shader, and the weapon cache and
    /// loader are created. ChangeWeapon returns early until InitOrigAvatar has built m_basicWeapon
    /// here.
    /// </summary>
    public override void PreloadPostInit()
    {
        base.PreloadPostInit();

        m_avatarShader = new AvatarShader();
        m_avatarShader.Init(this);

        InitOrigAvatar();

        m_fCurFadeLastTime = m_fMaxFadeLastTime;

        WhiteMaterial = new Material(m_assetManager.GetShader(GameData.ShaderName.ModelColor));

        m_dictWeaponRes = new Dictionary<string, Dictionary<int, GameObject>>();
        m_weaponLoad = new PreloadCityWeapon(this);

        m_dictWeaponEffect = new Dictionary<string, Dictionary<int, List<GameObject>>>();
    }

    public void OnPreLoadOK(string strAniName)
    {
    }

    /// <summary>
    /// Stores the fashion id, applies it through CheckAvatar(true), and then calls OnAvatarLoadOK
    /// on Parent.Avatar right away when there is one.
    /// </summary>
    public void ChangeAvatarForShow(int _iAvatarId, bool ignoreHideFashion)
    {
        fashionId = _iAvatarId;
        CheckAvatar(true);
        if (Parent.Avatar != null)
            Parent.Avatar.OnAvatarLoadOK();
    }

    /// <summary>
    /// Picks the avatar to load. With bShowFashion true, only a nonzero fashionId is loaded, and
    /// its avatar type replaces m_nAvatarType; a 0 does nothing. With false, the parent's
    /// FashionAvatarID is used the same way. A 0 there falls back to the hero's high default
    /// avatar, or to the plain default when the high one is -1, and keeps the current avatar type.
    /// </summary>
    public void CheckAvatar(bool bShowFashion = true)
    {
        if (bShowFashion && fashionId != 0)
        {
            m_AvatarData = DataLayer.Instance.avaterData;
            AvatarTemplate data = m_AvatarData.GetAvatarInfoById(fashionId);
            if (data != null)
            {
                m_nAvatarType = data.nAvatarType;
                ChangeAvatar(data.nTemplateID);
            }
        }
        else if (!bShowFashion)
        {
            fashionId = Parent.FashionAvatarID;
            if (fashionId != 0)
            {
                AvatarTemplate data = m_AvatarData.GetAvatarInfoById(fashionId);
                if (data != null)
                {
                    m_nAvatarType = data.nAvatarType;
                    ChangeAvatar(data.nTemplateID);
                }
            }
            else if (fashionId == 0)
            {
                HeroTplData tmpHeroTplData = DataLayer.Instance.entityTempData.GetheroTempData(Parent.TemplateID);

                int avatarID = tmpHeroTplData.m_DefaultAvatar_High;
                if (avatarID == -1)
                {
                    avatarID = tmpHeroTplData.m_DefaultAvatar;
                }

                AvatarTemplate data = m_AvatarData.GetAvatarInfoById(avatarID);
                if (data != null)
                {
                    ChangeAvatar(data.nTemplateID);
                }
            }
        }
    }

    /// <summary>
    /// Locates parts and points in the current model and builds what depends on them: base, face
    /// and hair nodes, attach points, the bone index, basic weapon keys, weapons via InitModelPoint
    /// and the base renderer. It then applies the template's mesh and textures. A UI entity with a
    /// split model reads partBoneNameList_86; any other entity reads partBoneNameList. If the base
    /// part is missing, it logs and returns before building points, bones or weapons.
    /// </summary>
    private void InitOrigAvatar()
    {
        m_trans = Parent.Transform.ModelTrans;

        Transform objTrans;
        if (Parent.IsUIEntity && m_dataTpl.m_nIsSplitModel == 1)
        {
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList_86[m_nAvatarType, 0]);
        }
        else
        {
           
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, 0]);
        }
        if (objTrans == null)
        {
            LSLog.LogError(string.Format("templateID:{0}can't find the Point Path's name:{1}", Parent.TemplateID, AvatarDefine.partBoneNameList[m_nAvatarType, 0]));
            return;
        }
        m_partBase = objTrans.gameObject;

        if (m_dataTpl.m_nIsSplitModel == 1 && Parent.IsUIEntity)
        {
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList_86[m_nAvatarType, (int)UISplitAvatarType.Face]);
        }
        else
        {
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, (int)UISplitAvatarType.Face]);
        }
        if (objTrans == null)
        {
          
        }
        else
        {
            m_objFace = objTrans.gameObject;
           
        }

        if (m_dataTpl.m_nIsSplitModel == 1 && Parent.IsUIEntity)
        {
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList_86[m_nAvatarType, (int)UISplitAvatarType.Hair]);
        }
        else
        {
            objTrans = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, (int)UISplitAvatarType.Hair]);
        }
        if (objTrans == null)
        {
        }
        else
        {
            m_objHair = objTrans.gameObject;
        }

        Transform boneTrans;
        // Keys 0 and 1 are skipped, so only keys from 2 up reach the point map. A missing path
        // stores null rather than being left out.
        for (int i = 2; i < (int)PartBoneChangeType.count; i++)
        {
            if (Parent.IsUIEntity && m_dataTpl.m_nIsSplitModel == 1)
            {
                boneTrans = m_trans.Find(AvatarDefine.partBoneNameList_86[m_nAvatarType, i]);
            }
            else
            {
                boneTrans = m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, i]);
            }
            m_dictDumPointTrans.Add(i, boneTrans);
        }
        // GetComponentsInChildren(true) also returns the model root and any inactive children.
        // When names repeat, the first one in the returned order stays in the index.
        m_dictBonesTrans.Clear();
        m_listBonesTrans = m_trans.GetComponentsInChildren<Transform>(true);
        foreach (Transform tf in m_listBonesTrans)
        {
            if (!m_dictBonesTrans.ContainsKey(tf.name))
            {
                m_dictBonesTrans.Add(tf.name, tf);
            }
        }

        // The cast throws InvalidCastException when the template is not a HeroTplData.
        HeroTplData data = (HeroTplData)m_dataTpl;

        m_nBasicWeaponPoint = new List<int>();
        // modelBasicWeaponPoint is a comma-separated list of point keys with quotes stripped. For
        // example, "\"3,4\"" gives [3, 4]. Every entry must parse as an int; an empty string
        // gives no points.
        string strAssetPath = data.modelBasicWeaponPoint.Replace("\"", "");
        string[] nMainAssetID = strAssetPath.Split(',');
        if (nMainAssetID.Length > 0 && strAssetPath.Length > 0)
        {
            for (int i = 0; i < nMainAssetID.Length; i++)
            {
                int AssetID = int.Parse(nMainAssetID[i]);
                m_nBasicWeaponPoint.Add(AssetID);
            }
        }

        // InitModelPoint relies on the point map, bone index and basic weapon keys built above, so
        // it must come after them.
        InitModelPoint(data);

        InitRender();

        //高模名
        if (Parent.IsUIEntity && m_dataTpl.m_nIsSplitModel == 1)
        {
            // For the UI split model, only the high real model is swapped in; the template's own
            // texture and real model in the other branch are not applied.
            StrucCTblBuddy hero_tpl = tablemgr.Instance.g_oTblBuddy.Get(Parent.TemplateID);
            StrucCTblModel model_data = null;
            if (hero_tpl != null)
            {
                model_data = tablemgr.Instance.g_oTblModel.Get(hero_tpl.m_nModelID);
            }

            if (model_data.m_strRealModelID_High != "0" && !string.IsNullOrEmpty(model_data.m_strRealModelID_High))
            {
                ChangeBase(PartChangeType.Model, model_data.m_strRealModelID_High);
            }
        }
        else
        {
            // A value of "0" or an empty string means the template has no texture of its own.
            // Otherwise the body gets the high cartoon textures, and the face, when found, gets
            // its own.
            if (data.strMainTexture != "0" && !string.IsNullOrEmpty(data.strMainTexture))
            {
                //贴图
                if (m_avatarShader != null)
                {
                    m_avatarShader.ChangeHighCartoonMaterialTextures(m_partBase.transform, data, false);
                }

                if (m_objFace != null)
                {
                    if (m_avatarShader != null)
                    {
                        m_avatarShader.ChangeFace(m_objFace.transform, data, true, Parent.IsUIEntity);
                    }
                }
            }

            if (data.strRealModelID != "0" && !string.IsNullOrEmpty(data.strRealModelID))
            {
                ChangeBase(PartChangeType.Model, data.strRealModelID);
            }
        }
        // Nodes under Dummy_01 whose names contain strAssistPointName also get the template's main
        // texture. This includes Dummy_01 itself if its name matches, since the search returns the
        // root too.
        if (!string.IsNullOrEmpty(data.strAssistPointName))
        {
            Transform Dummy = m_trans.Find("Dummy_01");
            if (Dummy != null)
            {
                Transform[] tfs = Dummy.GetComponentsInChildren<Transform>();
                if (tfs != null)
                {
                    for (int i = 0; i < tfs.Length; i++)
                    {
                        if(tfs[i].name.Contains(data.strAssistPointName))
                        {
                            if (m_avatarShader != null)
                            {
                                m_avatarShader.ChangeTexture(tfs[i], data.strMainTexture, false);
                            }
                        }
                    }
                }
            }
        }

      
    }

    /// <summary>
    /// Builds the basic weapons for the template. For each model point whose key has an attach
    /// point, it instantiates the cached resource. It either rebinds that resource's mesh onto a
    /// skin_weapon or skin_weapon_01 node beside the point, or parents the object under the point.
    /// It records the node path and, for skin nodes, the resource, storing both under the hero's
    /// default avatar id. A null point or an uncached resource returns at once, so that call
    /// updates neither those lists nor m_curWeapon.
    /// </summary>
    private void InitModelPoint(HeroTplData data)
    {
        m_dicFashionEffect.Clear();
        m_dicWeaponPath.Clear();
        m_dicSkinWeapon.Clear();

        List<string> WeaponList = new List<string>();
        List<string> WeaponResList = new List<string>();

        MaterialPropertyBlock props = new MaterialPropertyBlock();

        m_basicWeapon = new Dictionary<int, GameObject>();
        Transform dumPointTransTemp;

        //模型绑点列表
        List<stModelPoint> listModelPoint;
        // The high model point list belongs to the split model used in the UI.
        if (Parent.IsUIEntity && data.m_nIsSplitModel == 1)
            listModelPoint = data.listHighModelPoint;
        else
            listModelPoint = data.listModelPoint;

        if (listModelPoint == null)
        {
            LSLog.LogError(string.Format("武器绑点加载错误，buddyID：{0}", data.nTemplateID));
        }
        else
        {
            for (int i = 0; i < listModelPoint.Count; i++)
            {
                stModelPoint modelPoint = listModelPoint[i];
                // Model points whose key has no attach-point entry, such as keys 0 or 1, are
                // passed over.
                if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out dumPointTransTemp))
                {
                    if (dumPointTransTemp == null)
                    {
                        LSLog.LogError(string.Format("templateID:{0} intdex:{1} can't find the path:{2}", data.nTemplateID, modelPoint.nKey, AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey]));
                        return;
                    }
                    UnityEngine.Object obj = AssetManager.globalAssetManager.UseCachedObj(modelPoint.strRes);
                    if (obj == null)
                    {
                        return;
                    }
                    AssetManager.AddToUsedAssets(this, modelPoint.strRes);

                    GameObject objTemp = GameObject.Instantiate(obj) as GameObject;

                   CheckLayer(objTemp);

                    //切换目标节点下的skin_weapon节点
                    Transform skinWeapon = dumPointTransTemp.parent.Find("skin_weapon");
                    // The skin node is a sibling of the attach point, found under the point's
                    // parent. skin_weapon is tried before skin_weapon_01.
                    if (skinWeapon == null)
                        skinWeapon = dumPointTransTemp.parent.Find("skin_weapon_01");
                    if (skinWeapon != null)
                    {
                        SkinnedMeshRenderer sk = objTemp.GetComponentInChildren<SkinnedMeshRenderer>();
                        // Captures the texture of the weapon mesh for this point once, before
                        // InitPointSkin destroys the instance.
                        if (sk != null)
                        {
                            (sk.GetComponent<Renderer>()).GetPropertyBlock(props);
                            if (!m_dictPointBaseTexture.ContainsKey(modelPoint.nKey) && (sk.GetComponent<Renderer>()).sharedMaterial != null)
                                m_dictPointBaseTexture.Add(modelPoint.nKey, (sk.GetComponent<Renderer>()).sharedMaterial.mainTexture);                      
                        }

                        // Builds the skin node's path by dropping the point's last segment and
                        // adding the skin node's name. For example, a table path "A/B/C" with node
                        // skin_weapon gives "A/B/skin_weapon".
                        string[] perAsset = AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey].Split('/');
                        StringBuilder stsb = new StringBuilder();
                        for (int j = 0; j < perAsset.Length - 1; j++)
                        {
                            if (j == 0)
                            {
                                stsb.Append(perAsset[j]);
                            }
                            else
                            {
                                stsb.Append("/");
                                stsb.Append(perAsset[j]);
                            }
                        }
                        stsb.Append("/");
                        stsb.Append(skinWeapon.name);

                        WeaponList.Add(stsb.ToString());
                        WeaponResList.Add(modelPoint.strRes);

                        InitPointSkin(skinWeapon, objTemp);
                        // InitPointSkin destroyed the instance, so the skin node itself now stands
                        // for the weapon in m_basicWeapon.
                        objTemp = skinWeapon.gameObject;
                    }
                    else
                    {
                        if (m_dataTpl.m_nIsSplitModel == 1 && Parent.IsUIEntity)
                        {
                            // Unity names an instance after its prefab with "(Clone)" appended.
                            // That name ends the recorded path, which ShowFashionWeapon later
                            // resolves with Find.
                            WeaponList.Add(string.Format("{0}/{1}", AvatarDefine.partBoneNameList_86[m_nAvatarType, modelPoint.nKey], objTemp.name));
                        }
                        else
                        {
                            WeaponList.Add(string.Format("{0}/{1}", AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey], objTemp.name));
                        }
                        InitPointLink(modelPoint.nKey, objTemp, dumPointTransTemp);
                    }

                    // Only objects at keys listed in m_nBasicWeaponPoint become basic weapons. Add
                    // throws if the model list holds the same key twice.
                    if (m_nBasicWeaponPoint != null && m_nBasicWeaponPoint.Count > 0)
                    {
                        if (CheckBasicWeaponPoint(modelPoint.nKey) && objTemp != null)
                        {
                            m_basicWeapon.Add(modelPoint.nKey, objTemp);
                        }
                    }
                }
            }
        }

        // The Clear calls at the top keep these Adds from meeting an existing default-avatar key.
        m_dicWeaponPath.Add(data.m_DefaultAvatar, WeaponList);
        m_dicSkinWeapon.Add(data.m_DefaultAvatar, WeaponResList);

        // m_curWeapon now refers to the same dictionary as m_basicWeapon, not to a copy.
        m_curWeapon = m_basicWeapon;

        //生成zero武器
        if (m_basicWeapon.Count <= 0 && m_nBasicWeaponPoint.Count > 0)
        {
            // When no model point supplied a basic weapon but keys are listed, the skin nodes at
            // those points serve as the weapons. Points without a skin node get nothing.
            for (int i = 0; i < m_nBasicWeaponPoint.Count; i++)
            {
                if (m_dictDumPointTrans.TryGetValue(m_nBasicWeaponPoint[i], out dumPointTransTemp))
                {
                    if (dumPointTransTemp == null)
                    {
                        LSLog.LogError(string.Format("templateID:{0} intdex:{1} can't find the path:{2}", data.nTemplateID, m_nBasicWeaponPoint[i], AvatarDefine.partBoneNameList[m_nAvatarType, m_nBasicWeaponPoint[i]]));
                        return;
                    }
                    //切换目标节点下的skin_weapon节点
                    Transform skinWeapon = dumPointTransTemp.parent.Find("skin_weapon");
                    if (skinWeapon == null)
                        skinWeapon = dumPointTransTemp.parent.Find("skin_weapon_01");
                    if (skinWeapon != null)
                    {
                        m_basicWeapon.Add(m_nBasicWeaponPoint[i], skinWeapon.gameObject);
                    }
                }
            }
            m_curWeapon = m_basicWeapon;
        }

    }

    /// <summary>
    /// Builds or completes the weapon group for m_curWeaponMainAsset from assets already in the
    /// cache, then places it through SetWeaponModel. The first call for an asset string creates
    /// instances at m_vecPos and caches the group. Later calls reuse the cached group and add only
    /// keys still missing. ChangeWeapon calls this once per cached entry, so the first call covers
    /// every entry already cached and later calls take the reuse branch.
    /// </summary>
    public void PreLoadWeaponOK()
    {
        if (m_curWeaponMainAsset != null)
        {
            if (m_curWeaponMainAsset != null)
            {
                Dictionary<int, GameObject> WeaponGroups = new Dictionary<int, GameObject>();
                if (!m_dictWeaponRes.ContainsKey(m_curWeaponMainAsset))
                {
                    foreach (var item in m_curWeaponMainAssetDic.Keys)
                    {
                        string mainAssetID = m_curWeaponMainAssetDic[item];
                        int index = item;
                        UnityEngine.Object obj = AssetManager.globalAssetManager.UseCachedObj(mainAssetID);
                        if (obj != null)
                        {
                            AssetManager.AddToUsedAssets(this, mainAssetID);
                            // A new instance starts hidden. It is shown only when the current
                            // group already has a weapon at the same key, and that old weapon is
                            // hidden first if it is active.
                            GameObject go = GameObject.Instantiate(obj, m_vecPos, Quaternion.identity) as GameObject;
                            CheckLayer(go);
                            go.SetActive(false);
                            WeaponGroups.Add(item, go);

                            Transform dumPointTransTemp;
                            // The null check applies only when the key exists in the point map. A
                            // null point ends the loop, so later keys are not created in this
                            // call, while the block below runs for any key that reaches it.
                            if (m_dictDumPointTrans.TryGetValue(item, out dumPointTransTemp))
                            if (dumPointTransTemp == null)
                            {
                                break;                                  
                            }

                            {
                                if (m_curWeapon != null && m_curWeapon.ContainsKey(item))
                                {
                                    if (m_curWeapon[item].activeInHierarchy)
                                        m_curWeapon[item].SetActive(false);
                                        go.SetActive(true);
                                }
                            }
                        }
                    }
                    // An empty result leaves m_curWeapon and the cache unchanged, so
                    // SetWeaponModel places the previous group again.
                    if (WeaponGroups.Count > 0)
                    {
                        m_curWeapon = WeaponGroups;

                        m_dictWeaponRes.Add(m_curWeaponMainAsset, m_curWeapon);
                    }
                }
                else
                {
                    WeaponGroups = m_dictWeaponRes[m_curWeaponMainAsset];
                    foreach (var item in m_curWeaponMainAssetDic.Keys)
                    {
                        string mainAssetID = m_curWeaponMainAssetDic[item];
                        int index = item;
                        if (!WeaponGroups.ContainsKey(index))
                        {
                            UnityEngine.Object obj = AssetManager.globalAssetManager.UseCachedObj(mainAssetID);
                            if (obj != null)
                            {
                                AssetManager.AddToUsedAssets(this, mainAssetID);
                                GameObject go = GameObject.Instantiate(obj, m_vecPos, Quaternion.identity) as GameObject;
                                CheckLayer(go);
                                go.SetActive(false);
                                WeaponGroups.Add(item, go);

                                Transform dumPointTransTemp;
                                if (m_dictDumPointTrans.TryGetValue(item, out dumPointTransTemp))
                                    if (dumPointTransTemp == null)
                                    {
                                        break;                                      
                                    }

                                {
                                    if (m_curWeapon != null && m_curWeapon.ContainsKey(item))
                                    {
                                        if (m_curWeapon[item].activeInHierarchy)
                                            m_curWeapon[item].SetActive(false);
                                            go.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                    // The cached dictionary is the same object as WeaponGroups, so the additions
                    // are already in the cache; the write-back runs only when there is more than
                    // one entry.
                    if (WeaponGroups.Count > 1)
                        m_dictWeaponRes[m_curWeaponMainAsset] = WeaponGroups;
                }
            }
        }


        SetWeaponModel(m_curWeapon);
    }

    /// <summary>
    /// Puts the new objects of UI entities on the UICharacter layer through SetLayer; city entities
    /// keep the asset's own layer.
    /// </summary>
    private void CheckLayer(GameObject go)
    {
        if (Parent.IsUIEntity)
        {
            SetLayer(go, "UICharacter", true);
        }
    }

    /// <summary>
    /// Places the group's weapons at the basic weapon points only; keys not in m_nBasicWeaponPoint
    /// are left as they are. At a point with a skin node, any group object other than the node
    /// itself has its mesh rebound onto the node with the saved base texture. Elsewhere the object
    /// is shown and parented under the point. A null point stops the loop, and SetRender(true) runs
    /// in every case.
    /// </summary>
    private void SetWeaponModel(Dictionary<int, GameObject> weaponObj)
    {
        if (m_nBasicWeaponPoint != null && m_nBasicWeaponPoint.Count > 0)
        {
            Transform dumPointTransTemp;
            for (int i = 0; i < m_nBasicWeaponPoint.Count; i++)
            {
                if (m_dictDumPointTrans.TryGetValue(m_nBasicWeaponPoint[i], out dumPointTransTemp))
                {
                    if (dumPointTransTemp == null)
                    {
                        break;
                    }

                    //获取skin_weapon节点
                    Transform skinWeapon = dumPointTransTemp.parent.Find("skin_weapon");
                    if (skinWeapon == null)
                        skinWeapon = dumPointTransTemp.parent.Find("skin_weapon_01");
                    if (skinWeapon != null)
                    {
                        // The comparison skips rebinding when the group holds the skin node
                        // itself, as m_basicWeapon does after InitModelPoint.
                        if (weaponObj.ContainsKey(m_nBasicWeaponPoint[i]) && weaponObj[m_nBasicWeaponPoint[i]] != skinWeapon.gameObject)
                        {
                            Texture baseTexture;
                            m_dictPointBaseTexture.TryGetValue(m_nBasicWeaponPoint[i], out baseTexture);
                            InitPointSkin(skinWeapon, weaponObj[m_nBasicWeaponPoint[i]], baseTexture);
                        }
                    }
                    else
                    {
                        if (weaponObj.ContainsKey(m_nBasicWeaponPoint[i]))
                        {
                            weaponObj[m_nBasicWeaponPoint[i]].SetActive(true);
                            InitPointLink(m_nBasicWeaponPoint[i], weaponObj[m_nBasicWeaponPoint[i]], dumPointTransTemp);
                        }
                    }
                }
            }
        }
        SetRender(true);
    }

    //使用主武器
    public void UseMainWeapon()
    {
        // Passing false sets m_curWeaponMainAsset to null, which selects the basic weapons.
        ChangeWeapon("", false);
    }

    private void HideFashionEffect()
    {
        foreach (KeyValuePair<int, List<GameObject>> item in m_dicFashionEffect)
        {
            List<GameObject> objs = item.Value;
            for (int i = 0; i < objs.Count; i++)
            {
                objs[i].Visible(false, true);
            }
        }
    }

    /// <summary>
    /// Switches the shown weapon. bChange false restores the basic group; bChange true reads
    /// strMainAsset as "point;asset" pairs split by '|'. All current weapons and fashion weapons
    /// are hidden first. A cached group is placed through SetWeaponModel. Otherwise each asset
    /// either is already cached, which hands the work to PreLoadWeaponOK, or is queued on the
    /// weapon preloader.
    /// </summary>
    public void ChangeWeapon(string strMainAsset, bool bChange)
    {
        // m_basicWeapon stays null until InitModelPoint has run, so calls made before
        // PreloadPostInit only log.
        if (m_basicWeapon == null)
        {
            Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
            return;
        }

        m_curWeaponMainAsset = bChange ? strMainAsset : null;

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
            m_curWeaponMainAssetDic = GetWeaponAssetDic(m_curWeaponMainAsset);
            if (m_dictWeaponRes.ContainsKey(m_curWeaponMainAsset))
            {
                m_curWeapon = m_dictWeaponRes[m_curWeaponMainAsset];
                // SetWeaponModel and the WeaponChanged message run once for every inactive object
                // in the group; a group whose objects are all active gets neither.
                foreach (int key in m_curWeapon.Keys)
                {
                    if (!m_curWeapon[key].activeSelf)
                    {
                        SetWeaponModel(m_curWeapon);
                        Parent.ProcessMsg((int)MsgID.WeaponChanged);
                    }
                }
            }
            else
            {
                if (m_curWeaponMainAssetDic != null)
                {
                    // Entries are handled one by one. Cached ones go straight to PreLoadWeaponOK;
                    // the others are added to the preloader, and its load is started for each of
                    // them.
                    foreach (var item in m_curWeaponMainAssetDic.Keys)
                    {
                        string mainAssetID = m_curWeaponMainAssetDic[item];
                        UnityEngine.Object obj = AssetManager.globalAssetManager.UseCachedObj(mainAssetID);
                        if (obj != null)
                        {
                            AssetManager.AddToUsedAssets(this, mainAssetID);
                            PreLoadWeaponOK();
                        }
                        else
                        {
                            if (m_weaponLoad != null)
                            {
                                m_weaponLoad.AddPreLoadAsset(mainAssetID);
                                m_weaponLoad.AcitvePreLoad();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // The basic group is reactivated object by object before it is placed.
            m_curWeapon = m_basicWeapon;
            foreach (int key in m_curWeapon.Keys)
            {
                if (!m_curWeapon[key].activeSelf)
                    m_curWeapon[key].SetActive(true);
            }

            SetWeaponModel(m_curWeapon);
        }
    }

    /// <summary>
    /// Only re-places the current group through SetWeaponModel, after the same basic-weapon guard
    /// as ChangeWeapon.
    /// </summary>
    public void ChangeWeaponTexture(string strTextureAsset, bool bChange)
    {
        if (m_basicWeapon == null)
        {
            Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
            return;
        }

        SetWeaponModel(m_curWeapon);
    }

    public void ChangeWeaponEffect(string strEffectAsset, bool bChange)
    {
        if (m_basicWeapon == null)
        {
            Debug.LogError("no m_BasicWeapon but want to ChangeWeapon");
            return;
        }
    }

    /// <summary>
    /// Fastens a weapon object under an attach point and records it. The point map keeps the first
    /// transform per key, while the attach map takes the newest one. The object's first renderer
    /// joins m_listRender, or a missing one is logged. With bDelete, that renderer is also queued
    /// for removal from the list by DestroyRes.
    /// </summary>
    private void InitPointLink(int nModelPoint, GameObject objTemp, Transform dumPointTrans, bool bDelete = false)
    {
        if (m_dictPointTrans.ContainsKey(nModelPoint))
        {
        }
        else
        {
            m_dictPointTrans.Add(nModelPoint, objTemp.transform);
        }

        if (m_dictAttachPointTrans.ContainsKey(nModelPoint))
            m_dictAttachPointTrans[nModelPoint] = objTemp.transform;
        else
            m_dictAttachPointTrans.Add(nModelPoint, objTemp.transform);

        InitPointLink(dumPointTrans, objTemp.transform);

        Renderer render = objTemp.GetComponentInChildren<Renderer>();

        ParticleSystem[] particleSystem = objTemp.GetComponentsInChildren<ParticleSystem>(true);
        Renderer[] particles = null;

        // The particle renderer list is cleared on each call, so it ends up holding only the
        // particle renderers of the object linked last, each one once.
        m_listParticleRender.Clear();

        foreach (ParticleSystem item in particleSystem)
        {
            particles = item.transform.GetComponentsInChildren<Renderer>();
            foreach (var item_particle in particles)
            {
                if (m_listParticleRender.Contains(item_particle))
                {
                    continue;
                }
                m_listParticleRender.Add(item_particle);
            }
        }

        if (render != null)
            m_listRender.Add(render);
        else
            Debug.LogError("AvatarComp render == null");

        if (bDelete && render != null)
            m_listTobeDelete.Add(render);
    }

    /// <summary>
    /// The local scale is read before SetParent because SetParent keeps the world transform and so
    /// rewrites localScale. The saved value is restored with each axis made positive, so (-1, 2,
    /// -0.5) becomes (1, 2, 0.5). Position and rotation are copied from the point, putting the
    /// object at the point's origin and orientation.
    /// </summary>
    private void InitPointLink(Transform dest, Transform source)
    {
        Vector3 vLocalScale = source.localScale;
        source.SetParent(dest);
        source.position = dest.position;
        source.rotation = dest.rotation;
        vLocalScale.x = Mathf.Abs(vLocalScale.x);
        vLocalScale.y = Mathf.Abs(vLocalScale.y);
        vLocalScale.z = Mathf.Abs(vLocalScale.z);
        source.localScale = vLocalScale;

        source.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Moves a weapon's skinned mesh onto an existing node of the character. The node is
    /// deactivated during the swap and gets a SkinnedMeshRenderer if it has none. Each weapon bone
    /// whose name is in the bone index is replaced by the character bone. Before that, the weapon's
    /// child bones that are themselves bind bones are moved under the character bone. rootBone ends
    /// as the last bone matched. Mesh and materials are copied, the renderer joins m_listRender,
    /// and the weapon instance is destroyed.
    /// </summary>
    private void InitPointSkin(Transform transLocal, GameObject obj, Texture _texture = null)
    {
        transLocal.gameObject.SetActive(false);
        SkinnedMeshRenderer ExportSkinMesh = transLocal.GetComponent<SkinnedMeshRenderer>();
        if (ExportSkinMesh == null)
        {
            ExportSkinMesh = transLocal.gameObject.AddComponent<SkinnedMeshRenderer>();
        }

        SkinnedMeshRenderer ExportRoot = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        // If the weapon has no skinned mesh, the method returns with the node still inactive and
        // the instance kept.
        if (ExportRoot == null)
        {
            LSLog.LogError(obj.name + "武器应该添加SkinnedMeshRenderer组件！");
            return;
        }
        ExportSkinMesh.bones = ExportRoot.bones;
        int iindex = -1;
        foreach (Transform item in ExportRoot.bones)
        {
            iindex++;
            string strName = item.name;
            Transform bone;
            if (m_dictBonesTrans.TryGetValue(strName, out bone))
            {
                SetWeaponBonesReplaceAvatarBones(item, bone, ExportRoot.bones);
                ExportSkinMesh.rootBone = bone;
                // The bones getter returns a copy of the array, so the changed array has to be
                // assigned back. iindex keeps the slot of the bone being replaced.
                Transform[] newBones = ExportSkinMesh.bones;
                newBones[iindex] = bone;
                ExportSkinMesh.bones = newBones;
            }
        }

        ExportSkinMesh.sharedMesh = ExportRoot.sharedMesh;
        ExportSkinMesh.sharedMaterial = ExportRoot.sharedMaterial;
        ExportSkinMesh.sharedMaterials = ExportRoot.sharedMaterials;

        m_listRender.Add(ExportSkinMesh);

        // Destroy takes effect at the end of the frame. The moved child bones now live under
        // character bones, so they are not destroyed along with the instance.
        GameObject.Destroy(obj);

        transLocal.gameObject.SetActive(true);
    }

    /// <summary>
    /// Moves each child of a weapon bone that appears in the bind-bone list under the matching
    /// character bone, keeping its local position and rotation. Children are walked from the last
    /// index down because SetParent removes a child, which shifts only the indices after it, and
    /// those were already visited.
    /// </summary>
    private void SetWeaponBonesReplaceAvatarBones(Transform weaponBone, Transform avatarBone, Transform[] bindBones)
    {
        int childCount = weaponBone.transform.childCount;
        for (int cIdx = childCount - 1; cIdx >= 0; cIdx--)
        {
            Transform child = weaponBone.GetChild(cIdx);
            bool bChildIsBindBone = false;
            for (int bIdx = 0; bIdx < bindBones.Length; bIdx++)
            {
                if (bindBones[bIdx] == child)
                {
                    bChildIsBindBone = true;
                    break;
                }
            }
            //如果当前的子骨头是绑点，那么需要移动该骨头
            if (bChildIsBindBone)
            {
                Vector3 position = child.localPosition;
                Quaternion rotation = child.localRotation;
                child.SetParent(avatarBone);
                child.localPosition = position;
                child.localRotation = rotation;
            }
        }
    }

    /// <summary>
    /// Puts the object and all its descendants, inactive ones included, on Layer_ModelTextureTemp.
    /// </summary>
    private void SetFashionWeaponLayer(GameObject obj)
    {
        obj.layer = CameraLayer.Layer_ModelTextureTemp;
        Transform[] ChildsTransform = obj.transform.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ChildsTransform.Length; i++)
        {
            ChildsTransform[i].gameObject.layer = CameraLayer.Layer_ModelTextureTemp;
        }
    }

    public override void Update()
    {
        base.Update();

    }

    public override void LoadFinishedEx(string strAssetID, UnityEngine.Object obj)
    {
       
    }

    private void InitRender()
    {
        if (m_partBase != null)
        {
            m_listRender.Add(m_partBase.GetComponentInChildren<Renderer>());
           
        }
    }
    /// <summary>
    /// After the base pass, uses the fashion group when any of its objects is active, and the
    /// current group otherwise, then sets each weapon's visibility. At a point with a skin node,
    /// that node is toggled; elsewhere the weapon object itself is. A key with a null point ends
    /// the method, so later keys keep their state.
    /// </summary>
    public override void SetRender(bool bRender)
    {
        base.SetRender(bRender);
        // 实例化之后的组合武器或者之前组合好的武器
        Dictionary<int, GameObject> curWeapon = m_curWeapon;

        foreach (KeyValuePair<int, GameObject> item in m_fashionWeapon)
        {
            if (item.Value.activeSelf)
            {
                curWeapon = m_fashionWeapon;
                break;
            }
        }

        if (curWeapon != null)
        {
            Transform dumPointTransTemp;
            foreach (int key in curWeapon.Keys)
            {
                if (m_dictDumPointTrans.TryGetValue(key, out dumPointTransTemp))
                {
                    if (dumPointTransTemp == null)
                    {
                        return;
                    }

                    Transform skinWeapon = dumPointTransTemp.parent.Find("skin_weapon");
                    if (skinWeapon == null)
                        skinWeapon = dumPointTransTemp.parent.Find("skin_weapon_01");
                    if (skinWeapon != null)
                    {
                        skinWeapon.gameObject.SetActive(bRender);
                    }
                    else
                    {
                        if (curWeapon[key].activeSelf != bRender)
                            curWeapon[key].SetActive(bRender);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The empty override means the base LateUpdate does not run for this component.
    /// </summary>
    public override void LateUpdate()
    {
    }

    /// <summary>
    /// Returns the first object found at strName, a name or relative path, under any recorded
    /// weapon transform, in the dictionary's enumeration order. Returns null when nothing matches
    /// or no weapon is recorded.
    /// </summary>
    public Transform GetChildByName(string strName)
    {
        Transform child = null;
        //遍历武器点
        foreach (int index in m_dictPointTrans.Keys)
        {
            child = m_dictPointTrans[index].transform.Find(strName);
            if (child != null)
                return child;
        }
        return child;
    }

    /// <summary>
    /// Moves tf onto the attach point for partType, copying the point's world position and rotation
    /// and its local scale, then updates the recorded paths. Returns false when tf is null or
    /// partType has no entry in the point map.
    /// </summary>
    private bool TransToDumPoint(Transform tf, int partType)
    {
        if (tf == null)
            return false;

        Transform tfPoint;
        if (m_dictDumPointTrans.TryGetValue(partType, out tfPoint))
        {
            tf.SetParent(tfPoint);
            tf.position = tfPoint.position;
            tf.rotation = tfPoint.rotation;
            tf.localScale = tfPoint.localScale;

            OnDumPointChange(partType, tf);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rewrites the recorded path of a moved weapon for the current avatar: the first path
    /// containing tf's name is removed, and the new path is appended at the end. Nothing changes
    /// before an avatar has been applied, because m_NowAvatar stays null until OnAvatarLoadOK.
    /// </summary>
    private void OnDumPointChange(int to, Transform tf)
    {
        if (m_NowAvatar == null)
            return;
        int fashionId = m_NowAvatar.nTemplateID;
        string newPath = GetWeaponPath(to, tf);

        var tmp = m_dicWeaponPath;
        if (tmp.ContainsKey(fashionId))
        {
            for (int i = 0; i < tmp[fashionId].Count; i++)
            {
                if (tmp[fashionId][i].Contains(tf.name))
                {
                    tmp[fashionId].RemoveAt(i);
                    m_dicWeaponPath[fashionId].Add(newPath);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gives a path relative to m_trans for a weapon at pointKey, by the same rule as
    /// InitModelPoint. A point at "A/B/C" with a skin node beside it gives "A/B/skin_weapon";
    /// otherwise the result is "A/B/C/" plus tf's name. An unknown key gives an empty string.
    /// </summary>
    private string GetWeaponPath(int pointKey, Transform tf)
    {
        string path = "";
        Transform pre;
        if (m_dictDumPointTrans.TryGetValue(pointKey, out pre))
        {
            Transform skinWeapon = pre.parent.Find("skin_weapon");
            if (skinWeapon == null)
                skinWeapon = pre.parent.Find("skin_weapon_01");
            if (skinWeapon != null)
            {
                string[] perAsset = AvatarDefine.partBoneNameList[m_nAvatarType, pointKey].Split('/');
                string strPath = "";
                for (int j = 0; j < perAsset.Length - 1; j++)
                {
                    if (j == 0)
                    {
                        strPath += perAsset[j];
                    }
                    else
                    {
                        strPath = strPath + "/" + perAsset[j];
                    }
                }
                path = strPath + "/" + skinWeapon.name;
            }
            else
            {
                path = AvatarDefine.partBoneNameList[m_nAvatarType, pointKey] + "/" + tf.name;
            }
        }

        return path;
    }

    /// <summary>
    /// Registered for the change-model message in Init. Rebuilds the attach map by moving each
    /// recorded weapon back onto the point for its own key; weapons whose move fails are left out
    /// of the map. Enumerating m_dictPointTrans here does not conflict with the loop body, because
    /// TransToDumPoint changes only transforms and m_dicWeaponPath.
    /// </summary>
    public override void ResetWeapon()
    {
        m_dictAttachPointTrans.Clear();

        Transform tf = null;
        //遍历武器点
        foreach (int index in m_dictPointTrans.Keys)
        {
            tf = m_dictPointTrans[index];
            if (tf != null)
            {
                if (TransToDumPoint(tf, index))
                {
                    m_dictAttachPointTrans.Add(index, tf);
                }
            }
        }
        SetDoEventReturnFlag(false);
    }

    /// <summary>
    /// Hides whichever group is shown, makes the reactivated basic group current, and sends every
    /// recorded weapon back to its own point.
    /// </summary>
    public override void RestoreWeapon()
    {
        if (m_curWeapon != null)
        {
            foreach (GameObject weapon in m_curWeapon.Values)
            {
                if (weapon.activeSelf)
                    weapon.SetActive(false);
            }
        }

        if (m_basicWeapon != null)
        {
            m_curWeapon = m_basicWeapon;
            foreach (GameObject weapon in m_curWeapon.Values)
            {
                if (!weapon.activeSelf)
                    weapon.SetActive(true);
            }
        }

        ResetWeapon();

    }

    /// <summary>
    /// Moves the weapon hanging at point from onto point to, for example from 3 to 4. A missing
    /// source only logs a warning. After a successful move, the from entry is removed and the to
    /// entry is added only if that key is free, so a move onto an occupied key leaves the moved
    /// weapon out of the attach map.
    /// </summary>
    public void WeaponHandChange(int from, int to)
    {
        Transform tf = null;
        if (!m_dictAttachPointTrans.TryGetValue(from, out tf))
        {
            LSLog.LogWarning("WeaponHandChange from " + from.ToString() + " to " + to.ToString());
        }
        else
        {
            if (TransToDumPoint(tf, to))
            {
                if (m_dictAttachPointTrans.ContainsKey(from))
                {
                    m_dictAttachPointTrans.Remove(from);
                }

                if (!m_dictAttachPointTrans.ContainsKey(to))
                {
                    m_dictAttachPointTrans.Add(to, tf);
                }
            }
        }
    }

    /// <summary>
    /// Applies one change to the base part. Model swaps meshes from the asset strIndex, Texture
    /// swaps textures through the shader helper, and Color reads strIndex as "r;g;b". On a UI split
    /// model, the hair and face meshes are also swapped from the same asset, each at its own path.
    /// </summary>
    public void ChangeBase(PartChangeType changeType, string strIndex)
    {
        if (changeType == PartChangeType.Model)
        {
            if (Parent.IsUIEntity && m_dataTpl.m_nIsSplitModel == 1)
            {
                ChangeSkin(m_partBase.transform, strIndex, AvatarDefine.partBoneNameList_86[m_nAvatarType, 0]);
                if (m_objHair != null)
                    ChangeSkin(m_objHair.transform, strIndex, AvatarDefine.partBoneNameList_86[m_nAvatarType, (int)UISplitAvatarType.Hair]);
                if (m_objFace != null)
                    ChangeSkin(m_objFace.transform, strIndex, AvatarDefine.partBoneNameList_86[m_nAvatarType, (int)UISplitAvatarType.Face]);
            }
            else
            {
                ChangeSkin(m_partBase.transform, strIndex, AvatarDefine.partBoneNameList[m_nAvatarType, 0]);
            }
        }
        else if (changeType == PartChangeType.Texture)
        {
            if (m_avatarShader != null)
            {
                m_avatarShader.ChangeTexture(m_partBase.transform, strIndex, false);
            }
        }
        else if (changeType == PartChangeType.Color)
        {
            ChangeColor(m_partBase.transform, strIndex);
        }
    }

    private void ChangeSkin(Transform obj, string param, string objName)
    {
        ChangeSkinnedMeshRenderer(obj, param, objName);
    }

    /// <summary>
    /// Instantiates the asset named by param and takes the first skinned mesh under the child at
    /// objName. It moves that mesh onto obj's existing SkinnedMeshRenderer, rebinding bones by name
    /// to the character's bones, and leaves out any source bone with no same-named character bone.
    /// The instance is destroyed at once. An uncached asset logs and changes nothing.
    /// </summary>
    private void ChangeSkinnedMeshRenderer(Transform obj, string param, string objName)
    {
        UnityEngine.Object assetTemp = AssetManager.globalAssetManager.UseCachedObj(param);
        if (assetTemp == null)
        {
            LSLog.LogError(string.Format("tempID：{0};AvatarComp:ChangeSkin:RealModle:{1}'s asset is null!", Parent.TemplateID, param));
            return;
        }
        AssetManager.AddToUsedAssets(this, param);

        GameObject go = GameObject.Instantiate(assetTemp) as GameObject;
        Transform child = go.transform.Find(objName);
        SkinnedMeshRenderer smr = child.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        if (smr == null)
            return;

        List<CombineInstance> combines = new List<CombineInstance>();
        List<Transform> bones = new List<Transform>();

        foreach (Transform bone in smr.bones)
        {
            bool findBone = false;
            string boneName = bone.name;
            foreach (KeyValuePair<string, Transform> kvp in m_dictBonesTrans)
            {
                if (!boneName.Equals(kvp.Key))
                    continue;
                findBone = true;
                bones.Add(kvp.Value);
                break;
            }
            if (!findBone)
            {
            }
        }

        SkinnedMeshRenderer render = obj.GetComponent<SkinnedMeshRenderer>();
        render.sharedMesh = smr.sharedMesh;
        render.bones = bones.ToArray();

        GameObject.DestroyImmediate(go);
    }

    /// <summary>
    /// Reads param as three floats separated by ';'. For example, "1;0.5;0" gives red 1, green 0.5,
    /// blue 0 and alpha 1; any other number of parts does nothing. Only the first MeshRenderer
    /// found is recolored, so a skinned body is not affected. Writing through materials gives that
    /// renderer its own material copies.
    /// </summary>
    private void ChangeColor(Transform obj, object param)
    {
        MeshRenderer renderer = obj.GetComponentInChildren<MeshRenderer>();
        if (renderer != null)
        {
            string[] rgb = ((string)param).Split(';');
            if (rgb.Length == 3)
            {
                float R = float.Parse(rgb[0]);
                float G = float.Parse(rgb[1]);
                float B = float.Parse(rgb[2]);
                Color color = new Color(R, G, B);
                foreach (Material m in renderer.materials)
                {
                    m.color = color;
                }
            }
        }
    }

    /// <summary>
    /// Destroys every cached weapon-group object at once and empties the cache. It then removes
    /// from m_listRender the renderers that InitPointLink queued with bDelete; with nothing queued,
    /// it returns after the cache step.
    /// </summary>
    protected override void DestroyRes()
    {
        if (m_dictWeaponRes != null)
        {
            foreach (KeyValuePair<string, Dictionary<int, GameObject>> item in m_dictWeaponRes)
            {
                foreach (int key in item.Value.Keys)
                {
                    if (item.Value[key] != null)
                        GameObject.DestroyImmediate(item.Value[key]);
                }
            }
            m_dictWeaponRes.Clear();
        }

        int count = m_listTobeDelete.Count;
        if (count == 0)
            return;

        for (int i = 0; i < count; ++i)
        {
            if (m_listRender.Contains(m_listTobeDelete[i]))
                m_listRender.Remove(m_listTobeDelete[i]);
        }
        m_listTobeDelete.Clear();
    }

    /// <summary>
    /// Tears down in this order: base teardown, release of every asset this component marked as
    /// used, then cached weapons, recorded weapon objects and fashion effects.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        AssetManager.UnloadAndRemoveUsedAsset(this);

        m_listParticleRender.Clear();

        DestroyRes();
        DestoryPointTrans();
        DestoryFashionEffect();
    }

    /// <summary>
    /// Only the weapon objects in the point map are destroyed. Attach points belong to the model,
    /// so their map is only cleared.
    /// </summary>
    public void DestoryPointTrans()
    {
        m_dictAttachPointTrans.Clear();
        m_dictDumPointTrans.Clear();

        foreach (KeyValuePair<int, Transform> item in m_dictPointTrans)
        {
            if (item.Value != null)
                GameObject.Destroy(item.Value.gameObject);
        }
                
        m_dictPointTrans.Clear();
    }

    /// <summary>
    /// Destroys every fashion effect object of every avatar and forgets them.
    /// </summary>
    private void DestoryFashionEffect()
    {
         foreach (List<GameObject> objs in m_dicFashionEffect.Values)
         {
             if (objs != null)
             {
                 for (int i = 0; i < objs.Count; i++)
                 {
                     if (objs[i] != null)
                     {
                         GameObject.Destroy(objs[i]);
                     }
                 }
             }
         }
         m_dicFashionEffect.Clear();
    }

    /// <summary>
    /// Moves the object of every renderer to the SelfHide layer, or with false to SelfCharacter.
    /// Unlike MakeWhite, it does not save the previous layers.
    /// </summary>
    public void MakeRedWhite(bool bMakeRedWhite)
    {
        if (bMakeRedWhite)
        {
            int nlistRenderCount = m_listRender.Count;
            for (int i = 0; i < nlistRenderCount; ++i)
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
            for (int i = 0; i < m_listRender.Count; ++i)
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

    /// <summary>
    /// With true, saves each renderer's material and layer by list index, then swaps in the white
    /// material and the LasrSecondRenderLayer layer. With false, restores them by the same indices
    /// and skips renderers beyond the saved count, so m_listRender must keep its order between the
    /// two calls. A second true call before a restore saves the already-white state.
    /// </summary>
    public void MakeWhite(bool bMakeWhite)
    {
        if (bMakeWhite)
        {
            int nCount = m_listRender.Count;
            _originalMaterial = new Material[nCount];
            _originalLayer = new int[nCount];
            for (int i = 0; i < nCount; ++i)
            {
                if (m_listRender[i] == null)
                {
                    continue;
                }

                _originalMaterial[i] = m_listRender[i].material;
            }

            for (int i = 0; i < nCount; ++i)
            {
                if (m_listRender[i] == null)
                {
                    continue;
                }
                m_listRender[i].material = WhiteMaterial;

                _originalLayer[i] = m_listRender[i].gameObject.layer;
                m_listRender[i].gameObject.layer = CameraLayer.Getlayer(CameraLayer.LasrSecondRenderLayer);
            }
        }
        else
        {
            if (_originalMaterial == null)
                return;

            int nCount = _originalMaterial.Length;
            for (int i = 0; i < m_listRender.Count; ++i)
            {
                if (i >= nCount) break;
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


    /// <summary>
    /// Queues a new avatar instead of applying it: the avatar becomes pending, its assets go to
    /// CityEntityPreload, and OnAvatarLoadOK is the method that applies it. For shadow, ILM,
    /// specular and real model, the model table's high asset id is used when the buddy and model
    /// rows exist and the field is not empty; otherwise the avatar's own id is used. Animator ids
    /// separated by ':' are each queued, so "a:b" queues two, followed by every weapon-point and
    /// effect resource.
    /// </summary>
    public void ChangeAvatar(int _iAvatarId)
    {
        AvatarTemplate _avatar = m_AvatarData.GetAvatarInfoById(_iAvatarId);
        // An unknown id leaves both the current avatar and any pending one untouched.
        if (_avatar == null)
            return;


        if (_avatar.nCharactHead != "0" && !string.IsNullOrEmpty(_avatar.nCharactHead))
        {
            string[] heads = _avatar.nCharactHead.Split(';');
        }

        if (_avatar.bIsDress)
        {
            bool bIsHideFashion = false;
            if (bIsHideFashion)
            {
                HeroTplData heroTplData = DataLayer.Instance.entityTempData.GetheroTempData(_avatar.HeroTplId);
                _avatar = m_AvatarData.GetAvatarInfoById(heroTplData.m_DefaultAvatar);

                if (_avatar == null)
                    return;

                m_curWeapon = m_basicWeapon;
            }
            else
            {
              
            }
        }

        m_ChangingAvatar = _avatar;

        if (m_preLoadCop == null)
        {
            m_preLoadCop = m_Parent.GetComponent<CityEntityPreload>();   
        }

        var model_data_char = tablemgr.Instance.g_oTblBuddy.Get(Parent.TemplateID);
        StrucCTblModel model_data = null;
        if (model_data_char != null)
        {
            model_data = tablemgr.Instance.g_oTblModel.Get(model_data_char.m_nModelID);
        }

        if (model_data_char != null && model_data != null && !string.IsNullOrEmpty(model_data.m_strMainAssetID_High))
        {
           
        }
        else
        {
           
        }

        if (model_data_char != null && model_data != null && !string.IsNullOrEmpty(model_data.m_strShadowTextureAssetID_High))
        {
            m_preLoadCop.AddPerLoadFashion(model_data.m_strShadowTextureAssetID_High);
        }
        else
        {
            m_preLoadCop.AddPerLoadFashion(_avatar.strShadowTexture);
        }

        if (model_data_char != null && model_data != null && !string.IsNullOrEmpty(model_data.m_strIMLTextureAssetID_High))
        {
            m_preLoadCop.AddPerLoadFashion(model_data.m_strIMLTextureAssetID_High);
        }
        else
        {
            m_preLoadCop.AddPerLoadFashion(_avatar.strILMTexture);
        }

        if (model_data_char != null && model_data != null && !string.IsNullOrEmpty(model_data.m_strSpecularTextureAssetID_High))
        {
            m_preLoadCop.AddPerLoadFashion(model_data.m_strSpecularTextureAssetID_High);
        }
        else
        {
            m_preLoadCop.AddPerLoadFashion(_avatar.strSpecularTexture);
        }

        if (model_data_char != null && model_data != null && !string.IsNullOrEmpty(model_data.m_strRealModelID_High))
        {
            m_preLoadCop.AddPerLoadFashion(model_data.m_strRealModelID_High);
        }
        else
        {
            m_preLoadCop.AddPerLoadFashion(_avatar.strRealModelID);
        }

        string[] animatorAssetsIDTemp = _avatar.strAnimatorID.Split(':');
        foreach (string perAnimatorAssetsID in animatorAssetsIDTemp)
        {
            m_preLoadCop.AddPerLoadFashion(perAnimatorAssetsID);
        }

        m_preLoadCop.AddPerLoadFashion(_avatar.strMainAssetID);

        foreach (KeyValuePair<int, List<stModelPoint>> item in _avatar.dicListModelPoint)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                m_preLoadCop.AddPerLoadFashion(item.Value[i].strRes);
            }
        }

        foreach (stModelPoint item in _avatar.listEffectPoint)
        {
            m_preLoadCop.AddPerLoadFashion(item.strRes);
        }

        m_preLoadCop.ActivePreLoadFashion();
    }

    private void ChangeAvatarMainModel(AvatarTemplate _avatar)
    {
        ///初始化资源和操作绑点
        ChangeMainAssert(_avatar.strMainAssetID);

        ///生成主武器
        m_dictDumPointTrans.Clear();
        // The records below point into the hierarchy just replaced, so they are cleared before
        // InitOrigAvatar rebuilds them from the new model. The clearing is also needed because
        // InitOrigAvatar adds points with Add. InitOrigAvatar reapplies the template's own mesh
        // and textures, and the avatar's real model and texture, unless "0" or "n", are applied
        // after that.
        m_dictBonesTrans.Clear();
        m_dictPointTrans.Clear();
        m_listRender.Clear();
        m_dictAttachPointTrans.Clear();
        m_fashionWeapon.Clear();

        InitOrigAvatar();

        if (m_ChangingAvatar.strRealModelID != "0" && m_ChangingAvatar.strRealModelID != "n")
        {
            ChangeAvatarRealModel(m_ChangingAvatar);
        }

        if (m_ChangingAvatar.strMainTexture != "0" && m_ChangingAvatar.strMainTexture != "n")
        {
            ChangeAvatarTexture(m_ChangingAvatar);
        }

    }

    /// <summary>
    /// Swaps the entity's main object for a new instance of strMainAssetId. The first two children
    /// of the instance are renamed to the model name and the model name plus "_box", so the asset
    /// needs at least two children. Parent, position, rotation and local scale come from MainTrans,
    /// and the name from MainObj. The old object's first render queue, read only when it has more
    /// than one renderer, is passed on minus 2000, so 2450 gives 450.
    /// </summary>
    public virtual void ChangeMainAssert(string strMainAssetId)
    {
        if (Parent.Transform == null)
            return;

        UnityEngine.Object assetTemp = AssetManager.globalAssetManager.UseCachedObj(strMainAssetId);
        if (assetTemp == null)
        {
            LSLog.LogWarning(ToString() + ":" + GameData.AttrName.AssetID + "'s asset is null, ChangeMainAssert!" + strMainAssetId);
            return;
        }
        AssetManager.AddToUsedAssets(this, strMainAssetId);

        GameObject go = GameObject.Instantiate(assetTemp) as GameObject;

        go.transform.GetChild(0).name = m_dataTpl.GetModelName();
        go.transform.GetChild(1).name = m_dataTpl.GetModelName() + "_box";

        CheckLayer(go);

        go.transform.SetParent(Parent.Transform.MainTrans.parent);
        go.transform.position = Parent.Transform.MainTrans.position;
        go.transform.rotation = Parent.Transform.MainTrans.rotation;
        go.transform.localScale = Parent.Transform.MainTrans.localScale;
        go.name = Parent.Transform.MainObj.name;

        Renderer[] renderersZRQ = Parent.Transform.MainObj.GetComponentsInChildren<Renderer>(true);
        int renderqZ = -1;
        if (renderersZRQ.Length > 1)
        {
            renderqZ = renderersZRQ[0].material.renderQueue;
        }
        // The render queue is read before the old object is destroyed; Destroy takes effect at the
        // end of the frame.
        GameObject.Destroy(Parent.Transform.MainObj);
        Parent.Transform.SetMainObj(go);
        if (renderqZ != -1)
        {
            Parent.Transform.SetZRenderQ(renderqZ - 2000);
        }

        if (m_dataTpl != null)
        {
            if (m_dataTpl.GetModelName() != null)
            {
                Transform tf = go.transform.Find(m_dataTpl.GetModelName());
                if (tf == null)
                {
                    UnityEngine.Debug.LogError("not find model TplID:" + m_dataTpl.nTemplateID);
                }
                else
                {
                    // With the model child found, the model object, animator, AnimationEvent,
                    // m_trans and m_partBase are all refreshed to point into the new instance.
                    Parent.Transform.SetModelObj(tf.gameObject);
                    Parent.Transform.Animator = tf.gameObject.GetComponent<Animator>();

					if (Parent.Transform.ModelObj.GetComponent<AnimationEvent>() == null)
						Parent.Transform.ModelObj.AddComponent<AnimationEvent>();

                    m_trans = Parent.Transform.ModelTrans;

                    Transform objTrans = (Parent.IsUIEntity && m_dataTpl.m_nIsSplitModel == 1) ? m_trans.Find(AvatarDefine.partBoneNameList_86[m_nAvatarType, 0]) : m_trans.Find(AvatarDefine.partBoneNameList[m_nAvatarType, 0]);
                    m_partBase = objTrans.gameObject;
                }
            }
        }

        // Every entity gets the AvatarChangeMainAsset message; only the local player also
        // broadcasts EM_AvaChangeMainAsset.
        Parent.ProcessMsg((int)MsgID.AvatarChangeMainAsset);
        if (Parent.IsLocalPlayer)
        {
            Messenger.Broadcast(DgMsgID.EM_AvaChangeMainAsset);
        }
    }

    /// <summary>
    /// Swaps the body mesh, using the model table's high real model for a UI character entity when
    /// the table rows exist. It then applies the avatar's texture unless that is "0" or "n".
    /// </summary>
    private void ChangeAvatarRealModel(AvatarTemplate _avatar)
    {
        StrucCTblBuddy data = tablemgr.Instance.g_oTblBuddy.Get(Parent.TemplateID);
        StrucCTblModel model_data = null;

        //高模名
        string strRealModelId = _avatar.strRealModelID;

        if (data != null && Parent.IsCharacter && Parent.IsUIEntity)
        {
            model_data = tablemgr.Instance.g_oTblModel.Get(data.m_nModelID);
            if (model_data != null)
            {
                strRealModelId = model_data.m_strRealModelID_High;
            }
        }

        ChangeBase(PartChangeType.Model, strRealModelId);

        if (_avatar.strMainTexture != "0" && _avatar.strMainTexture != "n")
        {
            ChangeAvatarTexture(_avatar);
        }
    }

    private void ChangeAvatarTexture(AvatarTemplate _avatar)
    {
        if (m_avatarShader != null)
        {
            m_avatarShader.ChangeCartoonMaterialTextures(m_partBase.transform, _avatar, false);
        }
    }

    /// <summary>
    /// Only the first animator id before ':' is applied. An empty id or a missing CityTransform
    /// changes nothing.
    /// </summary>
    private void ChangeAvatarAnimator(AvatarTemplate _avatar)
    {
        CityTransform trans = Parent.GetComponent<CityTransform>();
        if (trans != null && !string.IsNullOrEmpty(_avatar.strAnimatorID))
        {
            string[] strRealAvatar = _avatar.strAnimatorID.Split(':');
            string animatorResId = strRealAvatar[0];
            trans.ResetAniCtrl(animatorResId);
        }
    }

    /// <summary>
    /// With no pending avatar, only refreshes the current avatar's effects. Otherwise it commits
    /// the pending one: the first of main asset, real model or texture that is not "0" or "n" is
    /// applied. The main-asset and real-model paths apply the later steps themselves when those are
    /// set. The animator is handled separately, then effects and fashion weapons follow. Finally
    /// the pending slot is cleared, so IsAvatarOK returns true, and the avatar-loaded message is
    /// sent.
    /// </summary>
    public void OnAvatarLoadOK()
    {
        if (m_ChangingAvatar == null)
        {
            if (m_NowAvatar == null)
                return;
            ChangeFashionEffect(m_NowAvatar.nTemplateID);
        }
        else
        {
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

            if (m_ChangingAvatar.strAnimatorID != "0" && m_ChangingAvatar.strAnimatorID != "n")
            {
                ChangeAvatarAnimator(m_ChangingAvatar);
            }

            int fashionId = m_NowAvatar.nTemplateID;
 
            {
                ChangeFashionEffect(fashionId);
            }

            CheckFashionWeapon();

            m_ChangingAvatar = null;

            Parent.ProcessMsg((int)MsgID._182_AvatarLoadOK);

            SetDoEventReturnFlag(false);
        }
    }

    /// <summary>
    /// Leaves the weapons alone while a weapon asset override is active. Otherwise a missing or
    /// default avatar gets the basic weapons, and any other avatar gets its fashion weapons.
    /// </summary>
    private void CheckFashionWeapon()
    {
        if (m_curWeaponMainAsset != null)
            return;

        bool flag = false;
        if (m_NowAvatar == null || m_NowAvatar.bIsDefautl)
        {
            UseMainWeapon();
        }
        else if (!flag)
        {
            ShowFashionWeapon();
        }
    }

    /// <summary>
    /// Hides every fashion weapon through Visible(false, true) without removing it from
    /// m_fashionWeapon.
    /// </summary>
    private void HideFashionWeapon()
    {
        foreach (KeyValuePair<int, GameObject> pair in m_fashionWeapon)
        {
          GameObject go = pair.Value;
          go.Visible(false, true);
        }
    }

    private void HideBaseWeapon()
    {
        if (m_basicWeapon != null)
        {
            foreach (KeyValuePair<int, GameObject> pair in m_basicWeapon)
            {
               GameObject go = pair.Value;
               go.Visible(false, true);
            }
        }
    }

    /// <summary>
    /// Shows the current avatar's weapons and hides the linked weapons of other avatars. On the
    /// first call for an avatar id, its weapons are instantiated and their paths and skin resources
    /// recorded; later calls only look them up by path. The current avatar's linked weapons become
    /// m_fashionWeapon and m_curWeapon, its skin nodes are rebound from fresh instances, and
    /// WeaponChanged is sent.
    /// </summary>
    private void ShowFashionWeapon()
    {
        HideBaseWeapon();

        m_curWeaponMainAsset = null;
        int key = m_NowAvatar.nTemplateID;
        AvatarTemplate _avatar = m_AvatarData.GetAvatarInfoById(key);

        if (!m_dicWeaponPath.ContainsKey(key))
        {
            List<string> listTempPath = new List<string>();
            List<string> listWeaponModelRes = new List<string>();
            Transform dumTransTemp;
            for (int i = 0; i < (_avatar.listModelPoint.Count); i++)
            {
                stModelPoint modelPoint = _avatar.listModelPoint[i];
                if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out dumTransTemp))
                {
                    // A null attach point empties both lists and stops the loop, so the avatar is
                    // recorded with no weapons.
                    if (dumTransTemp == null)
                    {
                        listTempPath.Clear();
                        listWeaponModelRes.Clear();
                        break;
                    }

                    UnityEngine.Object assetTemp = AssetManager.globalAssetManager.UseCachedObj(modelPoint.strRes);
                    // An uncached resource returns before anything is recorded for this avatar, so
                    // the next call starts this build again.
                    if (assetTemp == null)
                    {
                        return;
                    }
                    AssetManager.AddToUsedAssets(this, modelPoint.strRes);

                    GameObject objTemp = GameObject.Instantiate(assetTemp) as GameObject;
                    CheckLayer(objTemp);
 
                    //切换目标节点下的skin_weapon节点
                    Transform skinWeapon = dumTransTemp.parent.Find("skin_weapon");
                    if (skinWeapon == null)
                        skinWeapon = dumTransTemp.parent.Find("skin_weapon_01");
                    if (skinWeapon != null)
                    {

 
                        string[] perAsset = AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey].Split('/');
                        string strPath = "";
                        for (int j = 0; j < perAsset.Length - 1; j++)
                        {
                            if (j == 0)
                            {
                                strPath += perAsset[j];
                            }
                            else
                            {
                                strPath = strPath + "/" + perAsset[j];
                            }
                        }
                        listTempPath.Add(strPath + "/" + skinWeapon.name);
                        listWeaponModelRes.Add(modelPoint.strRes);

                        InitPointSkin(skinWeapon, objTemp);
                    }
                    else
                    {
                        listTempPath.Add(AvatarDefine.partBoneNameList[m_nAvatarType, modelPoint.nKey] + "/" + objTemp.name);

                        InitPointLink(modelPoint.nKey, objTemp, dumTransTemp);
                   }
                }
            }
            if (!m_dicWeaponPath.ContainsKey(key))
                m_dicWeaponPath.Add(key, listTempPath);
            else
                m_dicWeaponPath[key] = listTempPath;

            if (!m_dicSkinWeapon.ContainsKey(key))
            {
                m_dicSkinWeapon.Add(key, listWeaponModelRes);
            }
            else
            {
                m_dicSkinWeapon[key] = listWeaponModelRes;
            }
        }

        // Weapons of every recorded avatar hang on the same model, so each pass walks all of them:
        // the current avatar's weapons are shown and the rest are hidden.
        foreach (var avaTempId in m_dicWeaponPath.Keys)
        {
            if (avaTempId == key)
            {
                List<string> listTempPath = new List<string>();
                List<string> listWeaponModelRes = new List<string>();
                listTempPath = m_dicWeaponPath[avaTempId];
                listWeaponModelRes = m_dicSkinWeapon[avaTempId];
                int skinWeaponIndex = 0;

                m_dictAttachPointTrans.Clear();
                m_dictPointTrans.Clear();
                Dictionary<int, GameObject> WeaponGroups = new Dictionary<int, GameObject>();
                Transform dumTransTemp;
                for (int i = 0; i < (_avatar.listModelPoint.Count); i++)
                {
                    stModelPoint modelPoint = _avatar.listModelPoint[i];
                    if (m_dictDumPointTrans.TryGetValue(modelPoint.nKey, out dumTransTemp))
                    {
                        foreach (string perPath in listTempPath)
                        {
                            Transform modelTrans = m_trans.Find(perPath);
                            // Only linked weapons pass this test. A skin node sits beside the
                            // attach point, under the point's parent, so its parent is not the
                            // point, and it stays out of the group and attach maps.
                            if (modelTrans != null && modelTrans.parent == dumTransTemp)
                            {
                                m_dictAttachPointTrans.Add(modelPoint.nKey, modelTrans);
                                m_dictPointTrans.Add(modelPoint.nKey, modelTrans);

                                WeaponGroups.Add(modelPoint.nKey, modelTrans.gameObject);
                                break;
                            }
                        }
                    }
                }
                // An avatar with no linked weapons keeps the previous m_fashionWeapon and
                // m_curWeapon.
                if (WeaponGroups.Count > 0)
                {
                    m_fashionWeapon = WeaponGroups;
                    m_curWeapon = WeaponGroups;
                }
              
                foreach (string perPath in listTempPath)
                {
                    Transform modelItemTrans = m_trans.Find(perPath);
                    if (modelItemTrans != null)
                    {
                        // skinWeaponIndex counts skin paths so that the n-th skin path takes the
                        // n-th stored resource, matching the order in which both lists were
                        // filled. It advances even when the node is not found.
                        if (perPath.Contains("skin_weapon"))
                        {
                            string tempModelObjRes = listWeaponModelRes[skinWeaponIndex];
                            UnityEngine.Object assetTemp = AssetManager.globalAssetManager.UseCachedObj(tempModelObjRes);
                            if (assetTemp != null)
                            {
                                AssetManager.AddToUsedAssets(this, tempModelObjRes);
                                GameObject objTemp = GameObject.Instantiate(assetTemp) as GameObject;
                                CheckLayer(objTemp);
                                InitPointSkin(modelItemTrans, objTemp);
                            }
                        }
                        else
                        {
                            modelItemTrans.gameObject.Visible(true, true);
                        }
                    }
                    if (perPath.Contains("skin_weapon"))
                        skinWeaponIndex++;
                }
                continue;
            }

            List<string> NoNeedWeapon = new List<string>();
            NoNeedWeapon = m_dicWeaponPath[avaTempId];
            foreach (string perPath in NoNeedWeapon)
            {
                Transform modelItemTrans = m_trans.Find(perPath);
                if (modelItemTrans != null)
                {
                    // Only linked weapon objects of other avatars are hidden; skin nodes are left
                    // as they are.
                    if (!perPath.Contains("skin_weapon"))
                    {
                        modelItemTrans.gameObject.Visible(false, true);
                    }
                }
            }
        }

        Parent.ProcessMsg((int)MsgID.WeaponChanged);
    }

    /// <summary>
    /// Falls back to the basic weapons until an avatar has been applied.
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
    /// Creates an avatar's effect objects once. Each is placed at its attach point with zero local
    /// position and rotation, unit scale, and LasrSecondRenderLayer on its root object. Missing or
    /// null points and uncached resources are skipped, and the list is stored even if empty.
    /// Afterwards only that avatar's effects are shown, and those of every other avatar are hidden.
    /// </summary>
    private void ChangeFashionEffect(int fashionid)
    {
        AvatarTemplate _avatar = m_AvatarData.GetAvatarInfoById(fashionid);
        if (!m_dicFashionEffect.ContainsKey(fashionid))
        {
            List<GameObject> EffectObjList = new List<GameObject>();
            Transform dumTransTemp;
            for (int i = 0; i < _avatar.listEffectPoint.Count; i++)
            {
                stModelPoint info = _avatar.listEffectPoint[i];
                if (m_dictDumPointTrans.TryGetValue(info.nKey, out dumTransTemp))
                {
                    if (dumTransTemp != null)
                    {
                        UnityEngine.Object assetTemp = AssetManager.globalAssetManager.UseCachedObj(info.strRes);
                        if (assetTemp != null)
                        {
                            AssetManager.AddToUsedAssets(this, info.strRes);
                            GameObject objTemp = GameObject.Instantiate(assetTemp) as GameObject;
                            CheckLayer(objTemp);
                            objTemp.transform.SetParent(dumTransTemp);
                            objTemp.transform.localRotation = Quaternion.Euler(Vector3.zero);
                            objTemp.transform.localPosition = Vector3.zero;
                            objTemp.transform.localScale = Vector3.one;
                            objTemp.gameObject.layer = CameraLayer.Getlayer(CameraLayer.LasrSecondRenderLayer);

                            EffectObjList.Add(objTemp); 
                        }
                    }
                }
            }
            m_dicFashionEffect.Add(fashionid, EffectObjList);
        }

        foreach (KeyValuePair<int, List<GameObject>> item in m_dicFashionEffect)
        {
            List<GameObject> objs = item.Value;
            bool isVisible = item.Key == fashionid;
            for (int i = 0; i < objs.Count; i++)
            {
                objs[i].Visible(isVisible, true);
            }
        }
    }

    /// <summary>
    /// Works like InitPointSkin but reuses the node's SkinnedMeshRenderer as it is. The bone list
    /// holds only the matched character bones, in weapon order. The weapon texture goes in as
    /// _MainTex through a property block, along with the shared material and mesh, and the instance
    /// is destroyed at once.
    /// </summary>
    private void ChangePointSkin(Transform transLocal, GameObject obj)
    {
        SkinnedMeshRenderer ExportSkinMesh = transLocal.GetComponent<SkinnedMeshRenderer>();

        SkinnedMeshRenderer ExportRoot = obj.GetComponentInChildren<SkinnedMeshRenderer>();
        if (ExportRoot == null)
        {
            LSLog.LogError(obj.name + "武器应该添加SkinnedMeshRenderer组件！");
            return;
        }

        List<Transform> listWeaponChanged = new List<Transform>();
        foreach (Transform item in ExportRoot.bones)
        {
            string strName = item.name;
            foreach (KeyValuePair<string, Transform> item_ in m_dictBonesTrans)
            {
                if (!strName.Equals(item_.Key))
                    continue;
                listWeaponChanged.Add(item_.Value);
                break;
            }
        }

        MaterialPropertyBlock props = new MaterialPropertyBlock();
        ExportSkinMesh.GetComponent<Renderer>().GetPropertyBlock(props);
        props.SetTexture("_MainTex", ExportRoot.sharedMaterial.mainTexture);
        ExportSkinMesh.GetComponent<Renderer>().SetPropertyBlock(props);
        ExportSkinMesh.sharedMaterial = ExportRoot.sharedMaterial;
        ExportSkinMesh.sharedMesh = ExportRoot.sharedMesh;
        ExportSkinMesh.bones = listWeaponChanged.ToArray();

        GameObject.DestroyImmediate(obj);
    }

    public bool IsAvatarOK()
    {
        if (m_ChangingAvatar != null)
            return false;
        
        return true;
    }

    private bool CheckBasicWeaponPoint(int key)
    {
        if (m_nBasicWeaponPoint != null)
        {
            for (int i = 0; i < m_nBasicWeaponPoint.Count; i++)
            {
                if (m_nBasicWeaponPoint[i] == key)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Parses a weapon asset string: quotes are removed, entries are split by '|', and each entry
    /// is "point;asset". For example, "3;x|4;y" maps 3 to x and 4 to y. Entries with fewer than two
    /// parts are skipped, and parts after the second are ignored. A repeated point key makes Add
    /// throw, and a non-numeric key makes int.Parse throw.
    /// </summary>
    private Dictionary<int, string> GetWeaponAssetDic(string str)
    {
        Dictionary<int, string> dic = new Dictionary<int, string>();

        string[] multipleAssetID = str.Replace("\"", "").Split('|');
        for (int i = 0; i < multipleAssetID.Length; i++)
        {
            string[] n = multipleAssetID[i].Split(';');

            if (n.Length < 2)
            {
                continue;
            }

            int num = int.Parse(n[0]);
            string assetID = n[1];

            dic.Add(num, assetID);
        }

        return dic;
    }

    /// <summary>
    /// Effect objects per avatar id, created by ChangeFashionEffect and destroyed by
    /// DestoryFashionEffect.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_dicFashionEffect = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Weapon node paths relative to m_trans, per avatar id, and below them the resource of each
    /// skin path in the same order.
    /// </summary>
    private Dictionary<int, List<string>> m_dicWeaponPath = new Dictionary<int, List<string>>();
    private Dictionary<int, List<string>> m_dicSkinWeapon = new Dictionary<int, List<string>>();
    private Dictionary<string, Dictionary<int, List<GameObject>>> m_dictWeaponEffect;

    /// <summary>
    /// For materials that have _Color, sets the alpha of each renderer's material color to fAlpha
    /// and keeps red, green and blue, so 0.5 turns (1, 0.8, 0.6, 1) into (1, 0.8, 0.6, 0.5).
    /// Reading material gives each renderer its own material instance.
    /// </summary>
    protected override void DoParentAlpha(float fAlpha)
    {
        Color color = VisualExtension.ToColor(UseColor.black);
        Material mt = null;
        for (int i = 0; i < m_listRender.Count; ++i)
        {
            if (m_listRender[i] == null)
            {
                continue;
            }
            mt = m_listRender[i].material;
            if (m_listRender[i] == null)
            {
                Debug.LogError("DoParentAlpha no render");
                continue;
            }

            if (mt.HasProperty("_Color"))
            {
                color = mt.color;
                color.a = fAlpha;
                m_listRender[i].material.color = color;
            }
        }
    }

    /// <summary>
    /// Each of these shader properties defers to the avatar shader helper once PreloadPostInit has
    /// created it, and to ShaderManager's shader before that.
    /// </summary>
    public Shader ModelUseShader
    {
        get
        {
            if (m_avatarShader != null)
            {
                return m_avatarShader.ModelUseShader;
            }
            return ShaderManager.Instance().ModelUseShader;
        }
    }

    public Shader ModelUseShaderAlpha
    {
        get
        {
            if (m_avatarShader != null)
            {
                return m_avatarShader.ModelUseShaderAlpha;
            }
            return ShaderManager.Instance().ModelUseShaderAlpha;
        }
    }

    public Shader ModelUseShaderAlphaAdd
    {
        get
        {
            if (m_avatarShader != null)
            {
                return m_avatarShader.ModelUseShaderAlphaAdd;
            }
            return ShaderManager.Instance().ModelUseShaderAlphaAdd;
        }
    }

    public Shader ModelUseShader_NoZhedang
    {
        get
        {
            if (m_avatarShader != null)
            {
                return m_avatarShader.ModelUseShader_NoZhedang;
            }
            return ShaderManager.Instance().ModelUseShader_NoZhedang;
        }
    }

    /// <summary>
    /// Weapon asset preloader, created in PreloadPostInit and fed by ChangeWeapon with assets that
    /// are not yet cached.
    /// </summary>
    private PreloadCityWeapon m_weaponLoad;
    /// <summary>
    /// Set in Init and used in PreloadPostInit to fetch the white material's shader.
    /// </summary>
    private AssetManager m_assetManager;
    private AvatarShader m_avatarShader = null;
}
}
