/*
 * Relays battle happenings to whatever listeners are subscribed. Each public method raises exactly
 * one matching event, and only when a handler is attached, so a call with no subscribers does
 * nothing. LSGame hands its delegate to Init during its own Init, then calls it from StartGame,
 * GameOver and CheckSelfCamera. EndTimeClock is the one method that also changes game state: it
 * stops the game's fight timer before notifying listeners. The subclasses differ only in type,
 * apart from the practice delegate, which adds an event for pausing monster AI.
 */
using System;
using GameData;

namespace BattleLogic
{
    /// <summary>
    /// Events the battle raises towards the UI side. The game calls the Req*/GameOver methods;
    /// the delegate container registered for the battle kind subscribes to the events.
    /// </summary>
    public class LSGameDelegate
    {
        /// <summary>
        /// Assigned by Init; while it is still null, EndTimeClock only raises its event and leaves
        /// the fight timer running.
        /// </summary>
        protected LSGame m_game;

        public event Action<LSGame.GameOverResult> OnGameOver;
        public event Action OnBtnFailedUIQuitGame;
        public event Action OnBtnRewardUIQuitGame;
        public event Action OnBtnQuitGame;
        public event Action OnReqStartLoadingCurtain;
        public event Action<bool> OnReqStartFightCountDown;
        public event Action OnReqShowFightContrlUI;
        public event Action<bool> OnShowOnProtalSwitchCountdownUI;
        public event Action OnHideTeamFightUI;
        public event Action OnEndFightClock;
        /// <summary>
        /// Carries the seat index, the dropped flag and the AI flag, in the same order
        /// PlayerContantDroped receives them.
        /// </summary>
        public event Action<int, bool, bool> OnPlayerContantDroped;
        public event Action<bool> OnEnableRobotAI;
        public event Action OnSendBattleInfoEvent;
        public event Action<bool, int> OnCameraFollowEvent;

        /// <summary>
        /// Virtual so a battle-kind subclass can extend setup, but an override must still store the
        /// game or EndTimeClock loses access to the timer.
        /// </summary>
        public virtual void Init(LSGame game)
        {
            m_game = game;
        }

        /// <summary>
        /// LSGame.GameOver calls this only while its result is still None, and it assigns
        /// gameResult after this returns, so handlers still see None on the game.
        /// </summary>
        public void GameOver(LSGame.GameOverResult result)
        {
            if (OnGameOver != null) OnGameOver(result);
        }

        public void BtnFailedUIQuitGame()
        {
            if (OnBtnFailedUIQuitGame != null) OnBtnFailedUIQuitGame();
        }

        public void BtnRewardUIQuitGame()
        {
            if (OnBtnRewardUIQuitGame != null) OnBtnRewardUIQuitGame();
        }

        public void BtnQuitGame()
        {
            if (OnBtnQuitGame != null) OnBtnQuitGame();
        }

        public void ReqStartLoadingCurtain()
        {
            if (OnReqStartLoadingCurtain != null) OnReqStartLoadingCurtain();
        }

        /// <summary>
        /// LSGame.StartGame raises this with false as the fight begins, just before asking for the
        /// fight control UI.
        /// </summary>
        public void ReqStartFightCountDown(bool showOrClose)
        {
            if (OnReqStartFightCountDown != null) OnReqStartFightCountDown(showOrClose);
        }

        public void ReqShowFightContrlUI()
        {
            if (OnReqShowFightContrlUI != null) OnReqShowFightContrlUI();
        }

        public void ShowOnProtalSwitchCountdownUI(bool show)
        {
            if (OnShowOnProtalSwitchCountdownUI != null) OnShowOnProtalSwitchCountdownUI(show);
        }

        public void HideTeamFightUI()
        {
            if (OnHideTeamFightUI != null) OnHideTeamFightUI();
        }

        public void PlayerContantDroped(int seatIndex, bool droped, bool isSetEnableAI)
        {
            if (OnPlayerContantDroped != null) OnPlayerContantDroped(seatIndex, droped, isSetEnableAI);
        }

        public void EnableRobotAI(bool enable)
        {
            if (OnEnableRobotAI != null) OnEnableRobotAI(enable);
        }

        /// <summary>Stops the fight clock and tells the listeners.</summary>
        public void EndTimeClock()
        {
            // The timer is stopped before the event fires, so handlers already see a stopped
            // clock.
            if (m_game != null)
            {
                m_game.MatchFightTimer.Stop();
            }
            if (OnEndFightClock != null) OnEndFightClock();
        }

        /// <summary>Asks the listeners to send the battle's statistics to the server.</summary>
        public void OnSendBattleInfo()
        {
            if (OnSendBattleInfoEvent != null) OnSendBattleInfoEvent();
        }

        /// <summary>Asks the camera to follow the hero of a seat.</summary>
        public void OnCameraFollow(bool immediately, int seatIndex)
        {
            // LSGame.CheckSelfCamera reaches this with the seat of the given world's own entity.
            if (OnCameraFollowEvent != null) OnCameraFollowEvent(immediately, seatIndex);
        }
    }

    /// <summary>
    /// Adds no members, so it behaves exactly like the base delegate, as do the other empty
    /// subclasses below.
    /// </summary>
    public class LSDelegate_Pvm : LSGameDelegate
    {
    }

    public class LSDelegate_StandAlone : LSGameDelegate
    {
    }

    /// <summary>
    /// Adds a single event, raised the same guarded way as the base events.
    /// </summary>
    public class LSDelegate_Practice : LSGameDelegate
    {
        public event Action<bool> OnStopMonsterAi;

        public void StopMonsterAi(bool pause)
        {
            if (OnStopMonsterAi != null) OnStopMonsterAi(pause);
        }
    }

    public class LSDelegate_Challenge : LSGameDelegate
    {
    }

    public class LSDelegate_BossWar : LSGameDelegate
    {
    }

    public class LSDelegate_Pvp : LSGameDelegate
    {
    }

    public class LSDelegate_TSports : LSGameDelegate
    {
    }

    public class LSDelegate_FreeFight : LSGameDelegate
    {
    }

    public class LSDelegate_FreeFight_2v2 : LSGameDelegate
    {
    }

    public class LSDelegate_Kof : LSGameDelegate
    {
    }

    public class LSDelegate_OfflinePk : LSGameDelegate
    {
    }

    public class LSDelegate_NewBie : LSGameDelegate
    {
    }

    public class LSDelegate_Team : LSGameDelegate
    {
    }

    public class LSDelegate_Moba : LSGameDelegate
    {
    }
}
