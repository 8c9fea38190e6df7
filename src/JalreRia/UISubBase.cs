/*
 * Base for UI sub-panels built around a root Transform, which must be assigned before any helper
 * runs. The lookup helpers find a child by a path relative to root and fetch one NGUI-style
 * component from it. BindEvent returns the UIEventListener for a child, and the sound helpers each
 * play a fixed audio ID through AudioManager.
 */
using UnityEngine;

namespace JalreRia
{
    public class UISubBase
    {
        public Transform root;

        public bool IsShow()
        {
            // Uses activeInHierarchy, so this is false whenever any ancestor is inactive, even if
            // root itself is active.
            return root.gameObject.activeInHierarchy;
        }

        protected Transform GetChildTran(string strPath)
        {
            // Returns null for a missing path, while the other getters dereference the Find result
            // directly.
            return root.Find(strPath);
        }

        protected GameObject GetChild(string strPath)
        {
            return root.Find(strPath).gameObject;
        }

        protected UISlider GetSlider(string name)
        {
            return root.Find(name).GetComponent<UISlider>();
        }
        protected UISprite GetSprite(string name)
        {
            return root.Find(name).GetComponent<UISprite>();
        }
        protected UIButton GetUIBtn(string name)
        {
            return root.Find(name).GetComponent<UIButton>();
        }
        protected HDLabel GetLable(string name)
        {
            return root.Find(name).GetComponent<HDLabel>();
        }
        protected UITexture GetTexture(string name)
        {
            return root.Find(name).GetComponent<UITexture>();
        }
        protected UIToggle GetToggle(string name)
        {
            return root.Find(name).GetComponent<UIToggle>();
        }
        protected UIGrid GetGrid(string name)
        {
            return root.Find(name).GetComponent<UIGrid>();
        }
        protected UIScrollView GetScrollView(string name)
        {
            return root.Find(name).GetComponent<UIScrollView>();
        }
        protected UIEventListener BindEvent(string strPath)
        {
            Transform childTran = root.Find(strPath);
            // The string overload resolves the path under root, then uses the GameObject overload.
            return BindEvent(childTran.gameObject);
        }

        protected UIEventListener BindEvent(GameObject btn)
        {
            return UIEventListener.Get(btn);
        }

        //通用小按钮音效
        protected void PlayXiaoTubiao(GameObject button = null)
        {
            AudioManager.Instance.PlayAudioByID("RAB_ui_xiaoanniu");
        }

        //通用大弹窗音效
        protected void PlayStandardWindowsSound()
        {
            AudioManager.Instance.PlayAudioByID("RAB_ui_biaozhunchuangkou");
        }

        //通用小弹窗音效
        protected void PlayXiaoWindowsSound()
        {
            AudioManager.Instance.PlayAudioByID("RAB_ui_xiaotankuang");
        }

        //通用大提框音效
        protected void PlayDaWindowsSound()
        {
            AudioManager.Instance.PlayAudioByID("RAB_ui_datangkuang");
        }

    }
}
