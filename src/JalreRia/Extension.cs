/*
 * Extension methods for Unity objects and collections, mostly different ways to hide and show
 * things. One way moves a GameObject off-screen while it stays active and records the state in the
 * static dictPosCache under the object's hash code, so GetCustomActive must read that same cache.
 * Other ways use a marker height, a local-y offset, SetActive or CanvasGroup alpha, and each keeps
 * no state of its own. The remaining helpers check animator and timeline completion, copy
 * dictionaries to lists, test array membership, read or set atlas names and set element icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using GameData;
using UEGUI;

namespace JalreRia
{
    public static class Extension
    {
        /// <summary>
        /// Keyed by GameObject.GetHashCode(). An entry exists only after an object has been hidden
        /// through SetCustomActive, and it stays, with the saved position and gathered component
        /// arrays, until ClearPosCache runs.
        /// </summary>
        public static Dictionary<int, ActiveInfo> dictPosCache = new Dictionary<int, ActiveInfo>();
        /// <summary>
        /// After clearing, GetCustomActive falls back to activeSelf, so objects still parked
        /// off-screen report as active. A later SetCustomActive(obj, true) then returns early
        /// without moving them back.
        /// </summary>
        public static void ClearPosCache()
        {
            dictPosCache.Clear();
        }

        /// <summary>
        /// Parking spot for objects hidden by SetCustomActive, whose activeSelf is left as it was.
        /// </summary>
        public static Vector3 OutScreenPos = new Vector3(10000f, 0f, 0f);
        /// <summary>
        /// Target used by SetCustomActive_opt when hiding. Its y equals VeryHigh, which is how that
        /// method recognises an object it has already hidden.
        /// </summary>
        public static Vector3 VeryHighPosInScene = new Vector3(0f, 10000f, 0f);
        public static float VeryHigh = 10000f;
        public static Vector3 Zero = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Used by SetActiveByMoving: a localPosition.y at least this far from zero counts as moved
        /// away, and each move shifts y by twice this value.
        /// </summary>
        public static int UI_Faraway = 5000;

        /// <summary>
        /// Returns the cached flag once SetCustomActive has created an entry for the object,
        /// otherwise the Unity activeSelf flag.
        /// </summary>
        public static bool GetCustomActive(this GameObject obj)
        {
            int hash = obj.GetHashCode();
            ActiveInfo info;
            if (dictPosCache.TryGetValue(hash, out info))
            {
                return info.bActive;
            }
            return obj.activeSelf;
        }
        /// <summary>
        /// Passing the current position means a reactivated object goes back to the position saved
        /// when it was hidden instead of staying at OutScreenPos.
        /// </summary>
        public static void SetCustomActive(this GameObject obj, bool bActive)
        {
            SetCustomActive(obj, bActive, obj.transform.position);
        }
        public static void SetCustomActive(this GameObject obj, bool bActive, Vector3 pos)
        {
            SetCustomActive_original(obj, bActive, pos);
        }
        /// <summary>
        /// Hides without deactivating: the object is moved to OutScreenPos and its animators,
        /// legacy animations and particle systems are stopped. Showing moves it back and restarts
        /// them.
        /// </summary>
        public static void SetCustomActive_original(this GameObject obj, bool bActive, Vector3 pos)
        {
            int hash = obj.GetHashCode();
            ActiveInfo info;
            // A request that matches the recorded state is ignored, so repeated calls do not
            // restart animations or particles.
            if (dictPosCache.TryGetValue(hash, out info))
            {
                if (info.bActive == bActive)
                    return;
            }
            else
            {
                // An object with no entry has not been hidden here and is taken as active. Showing
                // it is a no-op, and only hiding creates the entry.
                if (bActive)
                    return;
                info = new ActiveInfo();
                dictPosCache.Add(hash, info);
            }

            if (!bActive)
            {
                // The position is saved before the move so that showing can restore it.
                Vector3 oldPos = obj.transform.position;
                info.bActive = false;
                info.pos = oldPos;

                obj.transform.position = OutScreenPos;

                // Component arrays are gathered once per object and reused on later calls, so
                // children added afterwards are not included.
                if (info.animators == null)
                    info.animators = obj.GetComponentsInChildren<Animator>();
                for (int i = 0; i < info.animators.Length; i++)
                {
                    info.animators[i].enabled = false;
                    // Rebind resets the animator's state, so it starts from the beginning when
                    // shown.
                    info.animators[i].Rebind();
                }

                if (info.animations == null)
                    info.animations = obj.GetComponentsInChildren<Animation>();
                for (int i = 0; i < info.animations.Length; i++)
                {
                    info.animations[i].enabled = false;
                    // Rewind returns the legacy clips to their start.
                    info.animations[i].Rewind();
                }

                if (info.particles == null)
                    info.particles = obj.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < info.particles.Length; i++)
                {
                    // Clear removes live particles so none stay visible at the parking spot.
                    info.particles[i].Clear();
                    info.particles[i].Stop();
                }
            }
            else
            {
                info.bActive = true;
                // Example: hidden at (3,0,5), then shown with pos (3,0,5). The transform is at
                // OutScreenPos, so the first branch stores and applies (3,0,5). Shown through the
                // one-argument overload, pos equals the current OutScreenPos, so the saved (3,0,5)
                // is restored instead.
                if (pos != obj.transform.position)
                {
                    info.pos = pos;
                    obj.transform.position = info.pos;
                }
                else if( info.pos != obj.transform.position)
                {
                    obj.transform.position = info.pos;
                }

                if (info.animators == null)
                    info.animators = obj.GetComponentsInChildren<Animator>();
                for (int i = 0; i < info.animators.Length; i++)
                {
                    info.animators[i].enabled = true;
                    // Speed is forced back to 1 whatever value it held before.
                    info.animators[i].speed = 1f;
                }

                if (info.animations == null)
                    info.animations = obj.GetComponentsInChildren<Animation>();
                for (int i = 0; i < info.animations.Length; i++)
                {
                    info.animations[i].enabled = true;
                    // Stop then Play restarts the default clip from the beginning instead of
                    // resuming it.
                    info.animations[i].Stop();
                    info.animations[i].Play();
                }

                if (info.particles == null)
                    info.particles = obj.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < info.particles.Length; i++)
                {
                    // Particles are restarted the same way, from a stopped state.
                    info.particles[i].Stop();
                    info.particles[i].Play();
                }
            }
        }

        /// <summary>
        /// Hides by lifting the object to VeryHighPosInScene and shows it by moving it to pos, with
        /// no cache. It calls SetActive(true) on show, handles only Animators and ParticleSystems,
        /// and searches the children on every call.
        /// </summary>
        public static void SetCustomActive_opt(this GameObject obj, bool bActive, Vector3 pos)
        {
            // Unity's overloaded null check also catches destroyed objects.
            if (obj == null)
                return;

            Vector3 oldPos = obj.transform.position;
            // An exact float comparison, so any object whose y is exactly VeryHigh counts as
            // hidden.
            bool isApperOrSep = (oldPos.y == VeryHigh);

            if (bActive)
            {
                if (!obj.activeSelf)
                {
                    obj.SetActive(true);
                }

                // Showing an object that is not at the marker height only makes sure it is active,
                // then returns without moving it or restarting effects.
                if (isApperOrSep)
                {
                    obj.transform.position = pos;
                }
                else
                    return;
            }
            else
            {
                // Hiding an object already at the marker height returns early, so effects are
                // stopped only on the first hide.
                if (!isApperOrSep)
                {
                    obj.transform.position = VeryHighPosInScene;
                }
                else
                    return; 
            }

            if (!bActive)
            {
                Animator[] anims = obj.GetComponentsInChildren<Animator>();
                foreach (Animator ani in anims)
                {
                    ani.enabled = false;
                    ani.Rebind();
                }

                ParticleSystem[] pss = obj.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem ps in pss)
                {
                    ps.Clear();
                    ps.Stop();
                }
            }
            else
            {
                Animator[] anims = obj.GetComponentsInChildren<Animator>();
                foreach (Animator ani in anims)
                {
                    ani.enabled = true;
                    ani.speed = 1f;
                }

                ParticleSystem[] pss = obj.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem ps in pss)
                {
                    ps.Stop();
                    ps.Play();
                }
            }
        }
        /// <summary>
        /// Checks layer 0 only. normalizedTime reaches 1 at the end of one pass and keeps rising in
        /// a looping state, so a loop reports true after its first cycle. A null animator gives
        /// false.
        /// </summary>
        public static bool IsPlayEnd(this Animator ani)
        {
            if (ani != null && ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                return true;
            }
            return false;
        }
        
        public static void Visible(this GameObject go, bool visible, bool showError = true)
        {
            if (go == null)
            {
                return;
            }
            // SetActive is skipped when the object is already in the requested state.
            if (go.activeSelf == visible)
                return;
            go.SetActive(visible);
        }

        /// <summary>
        /// Hides a UI element, while it stays active, by lowering its local y by 2 × UI_Faraway,
        /// and shows it by raising y again. Example: y = 120 hides to -9880, whose magnitude is at
        /// least 5000, and showing adds 10000 to return it to 120. Hiding an inactive object
        /// changes nothing.
        /// </summary>
        public static void SetActiveByMoving(this GameObject go, bool visible)
        {
            if (go != null)
            {
                Vector3 pos = go.transform.localPosition;
                bool isNetWorkUI = Math.Abs(pos.y) >= UI_Faraway;
                if (visible)
                {
                    if (!go.activeSelf)
                    {
                        go.SetActive(true);
                    }
                    if (isNetWorkUI)
                    {
                        pos.y += UI_Faraway * 2;
                        go.transform.localPosition = pos;
                    }
                }
                else
                {
                    if (go.activeSelf)
                    {
                        if (!isNetWorkUI)
                        {
                            pos.y -= UI_Faraway * 2;
                            go.transform.localPosition = pos;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as the GameObject overload, applied to the component's GameObject. A null
        /// component is ignored.
        /// </summary>
        public static void Visible(this UnityEngine.Component component, bool visible, bool showError = true)
        {
            if (component != null)
            {
                GameObject go = component.gameObject;
                if (go.activeSelf == visible)
                    return;
                go.SetActive(visible);
            }
        }
        /// <summary>
        /// Writes only when alpha differs from the target, so 0.5 snaps to 1 or 0. A group already
        /// at the target alpha keeps its current blocksRaycasts value.
        /// </summary>
        public static void SetVisible(this CanvasGroup canvasGroup, bool visible)
        {
            if (canvasGroup != null)
            {
                if (visible && canvasGroup.alpha != 1f)
                {
                    canvasGroup.alpha = 1f;
                    canvasGroup.blocksRaycasts = true;
                }
                else if (!visible && canvasGroup.alpha != 0f)
                {
                    canvasGroup.alpha = 0f;
                    canvasGroup.blocksRaycasts = false;
                }
            }
        }
        /// <summary>
        /// Builds a new list in the dictionary's enumeration order. A null dictionary gives null
        /// rather than an empty list.
        /// </summary>
        public static List<TValue> ToValueList<TIndex, TValue>(this Dictionary<TIndex, TValue> dict)
        {
            if (dict == null)
                return null;

            List<TValue> list = new List<TValue>();
            var enu = dict.GetEnumerator();
            while (enu.MoveNext())
            {
                list.Add(enu.Current.Value);
            }
            enu.Dispose();
            return list;
        }

        /// <summary>
        /// Key counterpart of ToValueList, with the same ordering and null behaviour.
        /// </summary>
        public static List<TIndex> ToKeyList<TIndex, TValue>(this Dictionary<TIndex, TValue> dict)
        {
            if (dict == null)
                return null;

            List<TIndex> list = new List<TIndex>();
            var enu = dict.GetEnumerator();
            while (enu.MoveNext())
            {
                list.Add(enu.Current.Key);
            }
            enu.Dispose();
            return list;
        }

        /// <summary>
        /// A null array gives false. Null elements are skipped before IEquatable&lt;T&gt;.Equals is
        /// called, and the search stops at the first match.
        /// </summary>
        public static bool ContiansValue<T>(this T[] arr, T value) where T : IEquatable<T>
        {
            if (arr == null)
            {
                return false;
            }
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] != null && arr[i].Equals(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the name through UnityEngine.Object. An atlas that is not a Unity object, or has
        /// been destroyed, yields null.
        /// </summary>
        public static string name(this INGUIAtlas iAtlas)
        {
            UnityEngine.Object obj = iAtlas as UnityEngine.Object;
            if (obj != null)
            {
                return obj.name;
            }
            return null;
        }
        /// <summary>
        /// Renames only when the atlas is a live Unity object; otherwise the call does nothing.
        /// </summary>
        public static void setName(this INGUIAtlas iAtlas, string name)
        {
            UnityEngine.Object obj = iAtlas as UnityEngine.Object;
            if (obj != null)
            {
                obj.name = name;
            }
        }

        /// <summary>
        /// A Paused director counts as finished whatever its time. One in any other state is
        /// finished once time reaches duration.
        /// </summary>
        public static bool IsOver(this PlayableDirector director)
        {
            if (director.state != PlayState.Paused)
            {
                return director.time >= director.duration;
            }
            return true;
        }

        /// <summary>
        /// Picks a sprite name in ugui_battle_atlas for each listed element and sets it through
        /// uguiBase. A null image is ignored, and an element with no matching case passes an empty
        /// name.
        /// </summary>
        public static void SetFiveElements(this UEImage sp, UGUIBase uguiBase, FiveElements fiveElements)
        {
            if (sp == null)
                return;

            string icon = "";
            switch(fiveElements)
            {
                case FiveElements.FIVE_ELEMENT_JIN: icon = "wuxing_jin"; break;
                case FiveElements.FIVE_ELEMENT_MU: icon = "wuxing_mu"; break;
                case FiveElements.FIVE_ELEMENT_SHUI: icon = "wuxing_shui"; break;
                case FiveElements.FIVE_ELEMENT_HUO: icon = "wuxing_huo"; break;
                case FiveElements.FIVE_ELEMENT_TU: icon = "wuxing_tu"; break;
                case FiveElements.FIVE_ELEMENT_WU: icon = "wuxing_wu"; break;
            }
            uguiBase.SetSprite(sp, "ugui_battle_atlas", icon, false);
        }
    }
}
