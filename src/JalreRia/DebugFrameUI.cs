/*
 * Draws an on-screen readout of input timing for the current game. It draws only when the static
 * WorldManager.IsShowInputDelay switch is on and a game with a model exists. OnGUI then shows
 * labels with the last clicked skill input and several delay values read from the game's input
 * helper. Start builds the one style that every label shares.
 */
using BattleLogic;
using UnityEngine;

namespace JalreRia
{
    public class DebugFrameUI : MonoBehaviour
    {
        private void Start()
        {
            // The style is created once here and reused for every label drawn in OnGUI.
            this.style = new GUIStyle();
            this.style.fontSize = 40;
            this.style.normal.textColor = Color.green;
        }

        private void OnGUI()
        {
            // OnGUI can run several times per frame, so returning early keeps the readout fully
            // off while the flag is false.
            if (!WorldManager.IsShowInputDelay)
            {
                return;
            }
            // The game and its model are both checked first, so curLSGame is not null when its
            // input helper is read below.
            if (WorldManager.Instance().CurLSGame != null && WorldManager.Instance().CurLSGame.GameModel != null)
            {
                LSGame curLSGame = WorldManager.Instance().CurLSGame;
                // This default text is kept when the last clicked id matches none of the branches
                // below.
                string text = "无";
                // Each recognised input id maps to a fixed label. An id of 5, for example, matches
                // no branch and shows the default text.
                if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 1)
                {
                    text = "\u666e\u653b";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 2)
                {
                    text = "\u6280\u80fd1";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 3)
                {
                    text = "\u6280\u80fd2";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 4)
                {
                    text = "\u6280\u80fd3";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 6)
                {
                    text = "\u5927\u62db";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 8)
                {
                    text = "\u51b2\u523a";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 14)
                {
                    text = "\u5408\u4f53\u62071";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 15)
                {
                    text = "\u5408\u4f53\u62072";
                }
                else if (curLSGame.lsGameInputHelper.lastClickSkillInputId == 26)
                {
                    text = "\u9003\u8131";
                }
                // Each label is a fixed prefix plus one helper value turned into text. The rects
                // share x=100 and move down the screen with y from 10 to 400.
                GUI.Label(new Rect(100f, 10f, 100f, 60f), "\u5f53\u524dUI\u70b9\u51fb\u7684\u6280\u80fd : " + text, this.style);
                GUI.Label(new Rect(100f, 50f, 100f, 60f), "\u4ece\u670d\u52a1\u5668\u6536\u5230\u6280\u80fd\u6d88\u606f\u5ef6\u8fdf\u65f6\u95f4\uff08\u6beb\u79d2\uff09 : " + curLSGame.lsGameInputHelper.recvSkillSortMessageTimeDelayTime.ToString(), this.style);
                GUI.Label(new Rect(100f, 100f, 100f, 60f), "\u6280\u80fd\u6267\u884c\u5ef6\u8fdf\u65f6\u95f4\uff08\u6beb\u79d2\uff09 : " + curLSGame.lsGameInputHelper.exeSkillDelay.ToString(), this.style);
                GUI.Label(new Rect(100f, 200f, 100f, 60f), "\u5f53\u524dUI\u70b9\u51fb\u5207\u5c06Id: " + curLSGame.lsGameInputHelper.inputSwitchHeroTemplate.ToString(), this.style);
                GUI.Label(new Rect(100f, 250f, 100f, 60f), "\u6536\u5230\u5207\u5c06\u5ef6\u8fdf\u65f6\u95f4\uff08\u6beb\u79d2\uff09: " + curLSGame.lsGameInputHelper.recvSwitchHeroMessageTimeDelayTime.ToString(), this.style);
                GUI.Label(new Rect(100f, 350f, 100f, 60f), "\u6536\u5230\u79fb\u52a8\u6d88\u606f\u5ef6\u8fdf\u65f6\u95f4\uff08\u6beb\u79d2\uff09 : " + curLSGame.lsGameInputHelper.startMoveDelay.ToString(), this.style);
                GUI.Label(new Rect(100f, 400f, 100f, 60f), "\u79fb\u52a8\u5b8c\u6210\u603b\u5ef6\u8fdf\u65f6\u95f4\uff08\u6beb\u79d2\uff09 : " + curLSGame.lsGameInputHelper.RealMoveDelay.ToString(), this.style);
            }
        }

        private GUIStyle style;
    }
}
