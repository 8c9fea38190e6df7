/*
 * Bobs the parent entity's visual up by 0.15 units and back in a continuous ping-pong.
 * OnEnable(true) takes both end points from the parent's current position and sets a 1.3 second
 * leg. OnVisualUpdate is subscribed in AttachToWorld and removed in DetachFromWorld. Each frame it
 * moves Factor between 0 and 1, reverses at either end, interpolates and sets the visual position.
 * InitOnGetFromPool resets the timing state for pooled reuse.
 */
using UnityEngine;
using BattleLogic;
using GameData;
using JalreRia;
namespace BattleVisual
{
    class CLSTweenPosition : AbstractVisual.LSTweenPosition
    {
        public Vector3 from;
        public Vector3 to;
        private Vector3 vecPos;
        public Vector3 value
        {
            set { vecPos = value; }
            get { return vecPos; }
        }

        private float Factor = 1;
        public float duration = 1;
        /// <summary>
        /// Recomputes the rate only when duration changes, keeping the current direction's sign.
        /// For example, a duration of 1.3 gives about 0.769 per second, while zero or negative
        /// durations give 1000.
        /// </summary>
        public float amountPerDelta
        {
            get
            {
                if (mDuration != duration)
                {
                    mDuration = duration;
                    mAmountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
                }

                return mAmountPerDelta;
            }
        }
        private float mDuration = 0f;
        private float mAmountPerDelta = 1000f;


        public override void InitOnGetFromPool(object obj)
        {
            Factor = 1;
            duration = 1;
            mDuration = 0;
            mAmountPerDelta = 1000f;
        }

        public override void ResetOnRecycleByPool()
        {
        }

        public override void Init(LSGame game, object obj)
        {
            base.Init(game, obj);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
        }

        public override void OnEnable(bool bEnable)
        {
            if (bEnable)
            {
                Vector3 _pos = LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3();
                from = _pos;
                to = new Vector3(_pos.x, _pos.y + 0.15f, _pos.z);

                duration = 1.3f;
            }
        }

        public void OnVisualUpdate(double elapseTimeLeft)
        {
            // Nothing moves while the tween is disabled, even though it stays subscribed.
            if (!Enable) return;

            Factor += amountPerDelta * Time.deltaTime;

            // Overshoot is reflected back into range and the direction flips. For example, 1.2
            // becomes 0.8, and below zero -0.3 becomes 0.3.
            if (Factor > 1f)
            {
                Factor = 1f - (Factor - Mathf.Floor(Factor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (Factor < 0f)
            {
                Factor = -Factor;
                Factor -= Mathf.Floor(Factor);
                mAmountPerDelta = -mAmountPerDelta;
            }

            value = from * (1f - Factor) + to * Factor;

            if (Parent.Visual != null)
            {
                Parent.Visual.SetPos(value.ToLVector3());
            }
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
        }
    }
}
