// Stand-in for Spine.Unity (Spine runtime for Unity): SkeletonDataAsset and SkeletonGraphic.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    /// <summary>
    /// A skeleton shown in the UI. Initialize builds the skeleton and its animation state from the
    /// data asset; each frame the animation state runs by Time.deltaTime.
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        [System.NonSerialized] private Skeleton m_Skeleton;
        [System.NonSerialized] private AnimationState m_State;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        public Skeleton Skeleton
        {
            get { return m_Skeleton; }
        }

        public AnimationState AnimationState
        {
            get { return m_State; }
        }

        /// <summary>
        /// Builds a fresh skeleton and animation state when overwrite is set or none is built yet;
        /// without a data asset there is nothing to build and both are cleared.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (m_Skeleton != null && !overwrite)
            {
                return;
            }
            if (skeletonDataAsset == null)
            {
                m_Skeleton = null;
                m_State = null;
                return;
            }
            m_Skeleton = new Skeleton();
            m_State = new AnimationState();
        }

        private void Update()
        {
            if (m_State == null)
            {
                return;
            }
            m_State.Update(Time.deltaTime);
            m_State.Apply(m_Skeleton);
        }
    }
}
