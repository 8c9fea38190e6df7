namespace JalreRia
{
    /// <summary>
    /// Component of an entity, scene, copy or manager (an IBase). It reaches its owner through
    /// m_Parent and takes part in the owner's message pipe.
    /// </summary>
    public class GameComponent : IComponent
    {
        /// <summary>
        /// Called by the asset manager when an asset this component asked for has loaded; the
        /// asset ID tells several loads apart. Components that load assets override it.
        /// </summary>
        public virtual void LoadFinishedEx(string strAssetID, UnityEngine.Object obj)
        {
        }
    }

    /// <summary>
    /// Component of a town entity; Parent is the CityEntity that owns it.
    /// </summary>
    public class CityEntityComponent : GameComponent
    {
        /// <summary>Puts the object (and, with bChild, all its children) on the named layer.</summary>
        public virtual void SetLayer(UnityEngine.GameObject obj, string strLayer, bool bChild = true)
        {
            SetLayer(obj, UnityEngine.LayerMask.NameToLayer(strLayer), bChild);
        }

        public virtual void SetLayer(UnityEngine.GameObject obj, int nLayer, bool bChild = true)
        {
            if (null == obj)
            {
                return;
            }
            if (bChild)
            {
                UnityEngine.Transform[] trans = obj.GetComponentsInChildren<UnityEngine.Transform>();
                for (int i = 0; i < trans.Length; i++)
                {
                    trans[i].gameObject.layer = nLayer;
                }
            }
            else
            {
                obj.layer = nLayer;
            }
        }
    }
}
