/*
 * Re-invokes a callback every five seconds until it has used up its attempts. Update checks only
 * bTry, so success takes effect through bEndTryRequest, which the owner checks before ticking.
 */
using UnityEngine;
using System;

namespace JalreRia
{
    public class OneTryRequest
    {
        private object eventParam;
        private bool bTry = false;
        private int nMaxTryTimes = 3;
        private int nTryTimes = 0;
        /// <summary>
        /// Seconds between attempts. The first attempt also waits this long.
        /// </summary>
        private int nTryWaitTime = 5;
        private float fCurrentTryWaitTime = 0;
        Action<object> TryEvent = null;
        bool bTrySuccess = false;
        public OneTryRequest(Action<object> Callback, object param, int maxTimes)
        {
            nMaxTryTimes = maxTimes;
            bTry = true;
            nTryTimes = 0;
            TryEvent = Callback;
            eventParam = param;
        }
        public void SetTryRequestSuccess()
        {
            bTrySuccess = true;
        }
        public bool bEndTryRequest()
        {
            return !bTry || bTrySuccess;
        }
        /// <summary>
        /// Example with maxTimes 3: the callback fires at about 5, 10, 15 and 20 seconds. The
        /// fourth call finds nTryTimes at 3 and stops retrying, so the callback runs maxTimes + 1
        /// times.
        /// </summary>
        public void Update()
        {
            if (bTry)
            {
                fCurrentTryWaitTime += Time.deltaTime;
                if (fCurrentTryWaitTime >= nTryWaitTime)
                {                    
                    fCurrentTryWaitTime = 0;
                    if (TryEvent != null)
                    {
                        // Exceptions from the callback are discarded, and the attempt still
                        // counts.
                        try
                        {
                            TryEvent.Invoke(eventParam);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (nTryTimes < nMaxTryTimes)
                    {
                        nTryTimes++;
                    }
                    else
                    {
                        bTry = false;
                    }
                }
            }
        }
    }
}
