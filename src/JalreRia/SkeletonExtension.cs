/*
 * Extension helpers for Spine SkeletonGraphic UI elements. They create a hero skeleton prefab
 * under a parent, bind a skeleton data asset by id and loop a default animation, then pause,
 * resume, change speed, reskin or listen on track 0. SetSpineAnim uses a bundle already held by
 * UISystem when one exists and otherwise loads it asynchronously. Assets recorded with
 * AddToUsedAssets are tagged with typeof(SkeletonExtension), so DestroySpineAsset releases them
 * for all skeletons made here at once.
 */
using UnityEngine;
using Spine.Unity;

namespace JalreRia
{
public static class SkeletonExtension
{
    public static void CreateHeroSpine(this Transform parent, string strHeroSkeleton, string defaultAnimName = null, Callback<string, SkeletonGraphic> callBack = null)
    {
        // Loading is asynchronous. If the prefab comes back null, nothing is created and no
        // callback runs.
        AssetManager.globalAssetManager.LoadAssetObject("RUP_HeroSkeleton", (strAssetID, obj) =>
        {
            if (obj == null)
                return;

            AssetManager.AddToUsedAssets(typeof(SkeletonExtension), strAssetID);
            var uiElement = GameObject.Instantiate(obj) as GameObject;
            uiElement.name = "hero_skeleton";

            // SetParent keeps the world position, so the local position is zeroed afterwards to
            // put the element at the parent's origin.
            uiElement.transform.SetParent(parent);
            uiElement.transform.localPosition = Vector3.zero;
            SetSpineAnim(uiElement, strHeroSkeleton, defaultAnimName, callBack);
        });
    }

    public static void SetSpineAnim(this GameObject go, string strSkeletonAssetID, string defaultAnimName = null, Callback<string, SkeletonGraphic> callBack = null)
    {
        UISystem system = UISystem.m_sys;
        // Returns with no effect when the object or its SkeletonGraphic is missing. An empty asset
        // id hides the object instead.
        if (go == null || go.GetComponent<SkeletonGraphic>() == null)
            return;

        if (string.IsNullOrEmpty(strSkeletonAssetID))
        {
            go.Visible(false, true);
            return;
        }

        if (system == null)
        {
            Debug.LogError("this view's m_system is null!!");
            return;
        }

        var skeleGraphic = go.GetComponent<SkeletonGraphic>();
        // When the bound asset already has this name, nothing is reloaded and callBack is not
        // invoked; only the visibility and scale below are reset.
        if (skeleGraphic.SkeletonDataAsset == null || skeleGraphic.SkeletonDataAsset.name != strSkeletonAssetID)
        {
            var bundleAsset = system.GetAssetBundle(strSkeletonAssetID);
            if (bundleAsset != null)
            {
                AssetManager.AddToUsedAssets(typeof(SkeletonExtension), strSkeletonAssetID);
                // The path for an already-loaded bundle starts the default animation the same way
                // as the async path below.
                skeleGraphic.skeletonDataAsset = bundleAsset as SkeletonDataAsset;
                skeleGraphic.Initialize(true);
                // With no name given, the default animation is idle, looped on track 0.
                if (string.IsNullOrEmpty(defaultAnimName))
                    defaultAnimName = "idle";
                skeleGraphic.AnimationState.SetAnimation(0, defaultAnimName, true);
                callBack?.Invoke(strSkeletonAssetID, skeleGraphic);
            }
            else
            {
                if (system != null)
                {
                    system.LoadUIAsset(strSkeletonAssetID, (strAssetID, obj) =>
                    {
                        // The object may have been destroyed or lost its component during the
                        // load, so both are checked again before binding.
                        if (go != null && go.GetComponent<SkeletonGraphic>() != null)
                        {
                            skeleGraphic = go.GetComponent<SkeletonGraphic>();
                            skeleGraphic.skeletonDataAsset = obj as SkeletonDataAsset;
                            skeleGraphic.Initialize(true);
                            if (string.IsNullOrEmpty(defaultAnimName))
                                defaultAnimName = "idle";
                            skeleGraphic.AnimationState.SetAnimation(0, defaultAnimName, true);
                            if (callBack != null)
                            {
                                callBack?.Invoke(strSkeletonAssetID, skeleGraphic);
                                // Clearing the captured callback keeps it to at most one run for
                                // this load.
                                callBack = null;
                            }
                        }
                    });
                }
            }
        }

        // This runs right away, so on the async path the object is shown and scaled to one before
        // its skeleton data arrives.
        go.Visible(true, true);
        go.transform.localScale = Vector3.one;
    }

    public static void ChangeSpineState(this SkeletonGraphic skeletonGraphic, string animName = null, bool loop = false)
    {
        if (skeletonGraphic != null)
        {
            // loop defaults to false, so the animation plays once on track 0, replacing whatever
            // was there.
            skeletonGraphic.AnimationState.SetAnimation(0, animName, loop);
        }
    }

    public static void PauseSpine(this SkeletonGraphic skeletonGraphic)
    {
        // Unlike the other helpers, the component is not null-checked here. GetCurrent(0) is null
        // when track 0 has nothing playing, and then nothing is changed.
        var entry = skeletonGraphic.AnimationState.GetCurrent(0);
        if (entry != null)
            entry.TimeScale = 0;
    }

    public static void ResumeSpine(this SkeletonGraphic skeletonGraphic)
    {
        // Nothing is changed when track 0 has no entry playing.
        if (skeletonGraphic != null && skeletonGraphic.AnimationState.GetCurrent(0) != null)
            skeletonGraphic.AnimationState.GetCurrent(0).TimeScale = 1;
    }

    public static void SetSpineSpeed(this SkeletonGraphic skeletonGraphic, float speed)
    {
        // TimeScale multiplies playback: 2 doubles it and 0 stops it as PauseSpine does.
        // ResumeSpine later sets it back to 1, dropping any custom speed.
        if (skeletonGraphic != null && skeletonGraphic.AnimationState.GetCurrent(0) != null)
            skeletonGraphic.AnimationState.GetCurrent(0).TimeScale = speed;
    }

    public static void ListenerSpineEvent(this SkeletonGraphic skeletonGraphic, Spine.AnimationState.TrackEntryEventDelegate eventDelegate)
    {
        if (skeletonGraphic != null)
        {
            // Each call adds one more subscription, so a delegate registered twice fires twice per
            // event.
            skeletonGraphic.AnimationState.Event += eventDelegate;
        }
    }

    public static void ChangeSpineSkin(this SkeletonGraphic skeletonGraphic, string skinName)
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.Skeleton.SetSkin(skinName);
            // Resetting slots to setup pose clears attachments left from the old skin. Applying
            // the animation state again restores the current frame's pose on the new skin.
            skeletonGraphic.Skeleton.SetSlotsToSetupPose();
            skeletonGraphic.AnimationState.Apply(skeletonGraphic.Skeleton);
        }
    }

    public static void ChangeSpineAtlas(this SkeletonGraphic skeletonGraphic, TextAsset newAtlasText, Material newMaterial)
    {
    }

    public static void DestroySpineAsset()
    {
        // Hands every asset tagged with this class to UnloadAndRemoveUsedAsset, so it covers every
        // skeleton made through these helpers, not just one.
        AssetManager.UnloadAndRemoveUsedAsset(typeof(SkeletonExtension));
    }
}
}
