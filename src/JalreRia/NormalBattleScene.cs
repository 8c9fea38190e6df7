/*
 * Battle scene for normal copies. Init turns off scene swapping when the PvM challenge type is 5,
 * and Create adds later friend strikers on every call but runs the base creation only once.
 */
using GameModel;
using UnityEngine;

namespace JalreRia
{
    class NormalBattleScene : BattleScene
    {
        public NormalBattleScene(Copy stage) : base(stage)
        { }

        public override bool Init()
        {
            base.Init();

            PvmModel model = m_pvmModel;
            if (model != null)
            {
                int challengeType = model.m_nChallengeType;
                if (challengeType == 5)
                    SetSceneAllowSwop(false);
            }

            return true;
        }

        public override bool Create()
        {
            //创建后续添加的队友
            AddFriendStriker();

            if (!m_bCreated)
            {
                base.Create();
            }
            m_bCreated = true;
            return true;
        }
    }
}
