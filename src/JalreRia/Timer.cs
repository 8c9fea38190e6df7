/*
 * Runs callbacks at fixed intervals of Unity's Time.time. Each Timer owns the LinkedListNode that
 * TimerUtil schedules, so stopping, resuming and restarting only move that node out of or into one
 * static list. TimerUtil.Update fires at most one due timer per call.
 */
using UnityEngine;
using System.Collections.Generic;
namespace JalreRia
{
    public class Timer
    {
        /// <summary>
        /// Created once per timer and reused; the timer is scheduled exactly when node.List is the
        /// schedule list.
        /// </summary>
        public LinkedListNode<Timer> node;
        public System.Action func;
        public float deltaTime;
        public float beginTime;
        public float serverDiffTime;
        public int callCount;
        public int defaultCallCount;

        public Timer(System.Action func, float deltaTime, int defaultCallCount, float serverDiffTime)
        {
            node = new LinkedListNode<Timer>(this);
            Init(func, deltaTime, defaultCallCount, serverDiffTime);
        }

        public void Init(System.Action func, float deltaTime, int defaultCallCount, float serverDiffTime)
        {
            this.func = func;
            this.deltaTime = deltaTime;

            // Shifting the start back by serverDiffTime makes the first call earlier. At Time.time
            // 100 with deltaTime 2 and serverDiffTime 0.5, the timer is due from 101.5.
            this.beginTime = Time.time - serverDiffTime;
            this.serverDiffTime = serverDiffTime;
            this.callCount = 0;
            this.defaultCallCount = defaultCallCount;
        }

        public void Execute()
        {
            this.callCount++;
            // A defaultCallCount of 0 or less means unlimited calls. With 3, the third call stops
            // the timer but still runs func, and any later Execute only stops it again.
            if (this.defaultCallCount > 0 && this.callCount > this.defaultCallCount)
            {
                Stop();
                return;
            }

            if (this.callCount == this.defaultCallCount)
                Stop();


            // beginTime moves forward by exactly one interval, so the cadence does not drift. A
            // timer several intervals late fires again on following updates until it catches up.
            this.beginTime += this.deltaTime;
            if (null != func)
                func.Invoke();
        }

        public void Stop()
        {
            TimerUtil.PauseTimer(this.node);
        }

        public void Resume()
        {
            TimerUtil.ResumeTimer(this.node);
        }

		/// <summary>
		/// Reschedules like Start, then also calls func at once. That extra call is not counted
		/// toward defaultCallCount.
		/// </summary>
		public void StartFirst()
		{
			Start(deltaTime, func, defaultCallCount, serverDiffTime);
			if (null != func)
				func.Invoke();
		}

        public void Start()
        {
            Start(deltaTime, func, defaultCallCount, serverDiffTime);
        }

        /// <summary>
        /// Stop, Init, Resume: the timer restarts from now with callCount 0 and goes to the end of
        /// the schedule. The callCount argument becomes defaultCallCount.
        /// </summary>
        public void Start(float deltaTime, System.Action func, int callCount = 0, float serverDiffTime = 0.0f)
        {
            Stop();
            Init(func, deltaTime, callCount, serverDiffTime);
            Resume();
        }
    }

    public class TimerUtil
    {
        static LinkedList<Timer> mScheulerTimerList = new LinkedList<Timer>();
        static List<Timer> tempList = new List<Timer>();

        /// <summary>
        /// Only builds the timer; it runs once Start is called.
        /// </summary>
        public static Timer CreateTimer(float deltaTime, System.Action func, int callCount = 0, float serverDiffTime = 0.0f)
        {
            return new Timer(func, deltaTime, callCount, serverDiffTime);
        }

        public static void PauseTimer(LinkedListNode<Timer> node)
        {
            if (node.List == mScheulerTimerList)
                mScheulerTimerList.Remove(node);
        }

        /// <summary>
        /// Removing first keeps the node from being added twice and moves a resumed timer to the
        /// back.
        /// </summary>
        public static void ResumeTimer(LinkedListNode<Timer> node)
        {
            PauseTimer(node);
            mScheulerTimerList.AddLast(node);
        }

        public static void Update()
        {
            if (mScheulerTimerList.Count == 0)
                return;

            LinkedListNode<Timer> it = mScheulerTimerList.First;

            // The schedule is copied because Execute can remove the running timer from the live
            // list.
            tempList.Clear();
            while (it != null)
            {
                tempList.Add(it.Value);
                it = it.Next;
            }
            //因为定时器每次能处理减少停顿, 循环改为for循环
            Timer val = null;
            for (int i = 0; i < tempList.Count; i++)
            {
                val = tempList[i];

                float tempTime = Time.time - val.beginTime;
                if (tempTime >= val.deltaTime)
                {
                    // Only the first due timer in list order fires per update. Other due timers
                    // wait for later frames, and timers earlier in the list get served first.
                    val.Execute();
                    //因为定时器每次能处理减少停顿, 循环改为for循环
                    break;
                }
            }
        }
    }

}
