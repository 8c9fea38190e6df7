using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>
    /// Engine side of a battle scene: the scene objects of the current part, its background
    /// music and sounds, and the scene animations. The engine subclass does the work.
    /// </summary>
    public class LSSceneVisual : IMsgPipe
    {
        protected LSGame game;
        protected PartInfo m_curPartInfo;
        protected int m_nSceneID;

        public LSSceneVisual(LSGame _game)
        {
            game = _game;
        }

        public LSGame Game
        {
            get { return game; }
        }

        public int SceneID
        {
            get { return m_nSceneID; }
        }

        public virtual void SetPartInfo(PartInfo curPartInfo)
        {
            m_curPartInfo = curPartInfo;
        }

        public virtual void Active(PartInfo curPartInfo, int sceneID)
        {
            m_curPartInfo = curPartInfo;
            m_nSceneID = sceneID;
        }

        public virtual void PlaySceneAnimation(int id)
        {
        }

        public virtual void Play3DAudio()
        {
        }

        public virtual void PlayBossBGM()
        {
        }

        public virtual void PlayAwardBGM()
        {
        }

        public virtual void PlayLoseBGM()
        {
        }

        public virtual void PlaySceneBGM()
        {
        }

        public virtual void StopSceneBGM()
        {
        }

        public virtual void PlayAudioByID(string strID, bool bCanBreak = true) { }
        public virtual void SetLayerSpeedByType(int nType, float fSpeed)
        {
        }

        public virtual void SetSceneObjActived(bool active)
        {
        }

        public virtual void SetActiveFrontground(bool isShow)
        {
        }

        public override void Destroy()
        {
            m_curPartInfo = null;
            base.Destroy();
        }
    }

    /// <summary>Plays the scene animations the battle logic asks for.</summary>
    public class LSSceneAnimator : IMsgPipe
    {
        protected object m_scene;

        public LSSceneAnimator()
        {
        }

        public LSSceneAnimator(object scene)
        {
            m_scene = scene;
        }

        public virtual void UpdateLockstep()
        {
        }
    }

    /// <summary>
    /// Reads keyboard and stick input into lockstep commands and keeps input delay statistics
    /// (shown by the debug frame UI).
    /// </summary>
    public class LSGameInputHelper
    {
        protected LSGame game;

        public int lastClickSkillInputId;
        public int ClickSkillInputTime;
        public long moveInputTime = -1;
        public long RealMoveDelay;
        public long exeSkillDelay;
        public long startMoveDelay;
        public long recvSkillSortMessageTimeDelayTime;
        public long recvSwitchHeroMessageTimeDelayTime;
        public int inputSwitchHeroTemplate;

        protected bool m_bKeyUp;
        protected bool m_bKeyDown;
        protected bool m_bKeyLeft;
        protected bool m_bKeyRight;

        public LSGameInputHelper(LSGame _game)
        {
            game = _game;
        }

        /// <summary>Clears the held direction keys (input was locked).</summary>
        public void ResetKeyUp()
        {
            m_bKeyUp = false;
            m_bKeyDown = false;
            m_bKeyLeft = false;
            m_bKeyRight = false;
        }

        /// <summary>
        /// One engine frame of input: reads the direction keys and the action keys and sends the
        /// resulting commands to the framework.
        /// </summary>
        public void Update()
        {
            if (game == null || game.lsFramework == null)
            {
                return;
            }
            Command joystick = new Command();
            if (UpdateJoyStickCommand(ref joystick, ref m_bKeyUp, ref m_bKeyDown, ref m_bKeyLeft, ref m_bKeyRight))
            {
                moveInputTime = (long)(UnityEngine.Time.time * 1000);
                game.lsFramework.InputCommand(joystick);
            }
            Command key = new Command();
            bool highPriority = false;
            UpdateKeyBoardCommand(ref key, ref highPriority);
            if (key.type != 0)
            {
                lastClickSkillInputId = key.input;
                game.lsFramework.InputCommand(key, highPriority);
            }
        }

        public virtual bool UpdateJoyStickCommand(ref Command LSCommand_Joystick, ref bool keyUp, ref bool keyDown, ref bool keyLeft, ref bool keyRight)
        {
            return false;
        }

        public virtual void UpdateKeyBoardCommand(ref Command LSCommand_Joystick, ref bool highPriority)
        {
        }

        public virtual void Record_MoveDelay()
        {
        }

        public virtual void Record_SkillDelay(LSEntity entity)
        {
        }

        public virtual void ResetInputStatistics()
        {
        }
    }

    /// <summary>Keeps the warning effects of a battle and clears them when the battle ends.</summary>
    public class LSWarningEffectManager
    {
        protected LSGame game;
        protected readonly List<LSWarningEffect> m_listEffect = new List<LSWarningEffect>();
        private bool m_bInitialized;

        public LSWarningEffectManager(LSGame _game)
        {
            game = _game;
            m_bInitialized = true;
        }

        public virtual bool Initialized()
        {
            return m_bInitialized;
        }

        public void AddEffect(LSWarningEffect effect)
        {
            if (effect != null)
            {
                m_listEffect.Add(effect);
            }
        }

        /// <summary>Counts every warning down by one frame and drops the finished ones.</summary>
        public virtual void UpdateLockstep()
        {
            for (int i = m_listEffect.Count - 1; i >= 0; i--)
            {
                if (!m_listEffect[i].UpdateLockstep())
                {
                    m_listEffect.RemoveAt(i);
                }
            }
        }

        protected virtual void ClearAllEffect()
        {
            m_listEffect.Clear();
        }

        public virtual void Destroy()
        {
            ClearAllEffect();
            m_bInitialized = false;
        }
    }

    /// <summary>Colour and alpha twinkles of entities; one manager for the whole battle.</summary>
    public class TwinkleManager
    {
        public virtual void Initialize()
        {
        }

        public virtual void StartColorTwinkle(int id, object o, int delaytime, int durationtime)
        {
        }

        public virtual void StopColorTwinkle(LSEntity entity)
        {
        }

        public virtual void StartAlphaTwinkle(int id, LSEntity entity, int delaytime, int durationtime)
        {
        }

        public virtual void StopAlphaTwinkle(LSEntity entity)
        {
        }

        public virtual void Update()
        {
        }

        public static void ReleaseInstance()
        {
        }
    }
}
