/*
 * Shows floating "+N" tips for collected drop items, using two reusable label slots that fade and
 * move through tweens. AddGetDropItem queues item ids and shows one at once when no slot is busy.
 * Update, called once per frame, shows the next queued id about every half second while a slot is
 * free. A slot frees itself when its position tween finishes.
 */
using System.Collections.Generic;
using GameData;
using Spine;
using JalreRia;
using UnityEngine;
using LitJson;

namespace BattleVisual
{
    public class UIGetItemTip
    {
        /// <summary>
        /// One label slot; isFree is false from ShowPop until the position tween's finish callback
        /// runs.
        /// </summary>
        private class PopTipItem
        {
            private GameObject obj;
            private UILabel label;
            private TweenAlpha tweenAlpha;
            private TweenPosition tweenPosition;

            public bool isFree;
            
            public PopTipItem(GameObject go)
            {
                obj = go;
                tweenAlpha = obj.GetComponent<TweenAlpha>();
                tweenPosition = obj.GetComponent<TweenPosition>();
                label = obj.transform.Find("fuben_numb").GetComponent<UILabel>();
                
                obj.SetCustomActive(false);
                isFree = true;
                // When the position tween ends, the slot is marked free, hidden, and both tweens
                // are rewound for the next tip.
                tweenPosition.AddOnFinished(EndCallBack);
            }

            public void ShowPop(string tipStr)
            {
                isFree = false;
                label.text = tipStr;
                obj.SetCustomActive(true);
                tweenAlpha.PlayForward();
                tweenPosition.PlayForward();
            }

            private void EndCallBack()
            {
                isFree = true;
                obj.SetCustomActive(false);
                tweenAlpha.ResetToBeginning();
                tweenPosition.ResetToBeginning();
            }
        }
        
        private GameObject obj;
        private Queue<int> dropItems = new Queue<int>();
        
        private List<PopTipItem> popItems = new List<PopTipItem>();
        
        /// <summary>
        /// Counts frames while items are queued. It is reset only after a tip is shown, so it keeps
        /// counting while both slots are busy and also keeps its value across idle frames.
        /// </summary>
        private int TimeCount;
        
        public UIGetItemTip(GameObject go)
        {
            obj = go;
            obj.SetActive(true);
            
            PopTipItem popItem1 = new PopTipItem(obj.transform.Find("text01").gameObject);
            PopTipItem popItem2 = new PopTipItem(obj.transform.Find("text02").gameObject);
            popItems.Add(popItem1);
            popItems.Add(popItem2);
        }

        public void Update()
        {
            if (dropItems.Count == 0)
                return;
            TimeCount++;
            // TimeToFrame turns 0.5 s into a frame count, so this path shows tips at most about
            // twice a second.
            if (TimeCount >= LSDefine.TimeToFrame(0.5f))
            {
                if(CheckShowTip())
                    TimeCount = 0;
            }
        }

        private bool CheckShowTip()
        {
            PopTipItem popItem = GetFreeTipItem();
            
            if (popItem == null)
                return false;
            
            var itemId = dropItems.Dequeue();
            // The number shown is the item's exp drop price from the game config; for example, a
            // price of 50 shows "+50".
            var itemNum = GameData.DataLayer.Instance.gameConfigData.GetExpDropPrice(itemId);
            popItem.ShowPop(string.Format("+{0}", itemNum));
                
            return true;
        }

        private PopTipItem GetFreeTipItem()
        {
            foreach (var item in popItems)
            {
                if (item.isFree)
                {
                    return item;
                }
            }

            return null;
        }

        private bool HasShowPopTip()
        {
            foreach (var item in popItems)
            {
                if (!item.isFree)
                    return true;
            }

            return false;
        }
        
        public void AddGetDropItem(int itemId)
        {
            dropItems.Enqueue(itemId);

            // When no tip is on screen, the new item is shown at once instead of waiting for
            // Update.
            if (!HasShowPopTip())
            {
                CheckShowTip();
            }
        }
        
    }
}
