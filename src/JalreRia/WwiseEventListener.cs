/*
 * Counts players and monsters from battle messages and feeds the counts to Wwise as two RTPCs.
 * Each create or death message changes one counter by one and sends both values again; leaving
 * battle resets both to zero. RemoveEvent removes the same five listeners that AddEvent adds.
 */
namespace JalreRia
{
    // 战斗音效事件监听
    public class WwiseEventListener
    {
        //玩家和怪物数量
        private int playerCount;
        private int monsterCount;

        //添加全部事件监听
        public void AddEvent()
        {
            Global.Messenger.AddListener(DgMsgID.WWISE_EVENT_MONSTERCREATE, OnEventMonsterCreate);
            Global.Messenger.AddListener(DgMsgID.WWISE_EVENT_MONSTERDEATH, OnEventMonsterDeath);
            Global.Messenger.AddListener(DgMsgID.WWISE_EVENT_PLAYERCREATE, OnEventPlayerCreate);
            Global.Messenger.AddListener(DgMsgID.WWISE_EVENT_PLAYERDEATH, OnEventPlayerDeath);
            Global.Messenger.AddListener(DgMsgID.DGMSG_ID_LEAVEBATTLE, OnEventExitBattle);
        }

        //移除全部事件监听
        public void RemoveEvent()
        {
            Global.Messenger.RemoveListener(DgMsgID.WWISE_EVENT_MONSTERCREATE, OnEventMonsterCreate);
            Global.Messenger.RemoveListener(DgMsgID.WWISE_EVENT_MONSTERDEATH, OnEventMonsterDeath);
            Global.Messenger.RemoveListener(DgMsgID.WWISE_EVENT_PLAYERCREATE, OnEventPlayerCreate);
            Global.Messenger.RemoveListener(DgMsgID.WWISE_EVENT_PLAYERDEATH, OnEventPlayerDeath);
            Global.Messenger.RemoveListener(DgMsgID.DGMSG_ID_LEAVEBATTLE, OnEventExitBattle);
        }

        //设置战斗RTPC参数
        private void SetBattleAudioRTPC()
        {
            // The first RTPC gets the combined count and the second gets monsters only; e.g. 2
            // players and 3 monsters send 5 and 3.
            WwiseManager.Instance.SetRTPCValue("ZhanChang_Nmb_RTPC", playerCount + monsterCount);
            WwiseManager.Instance.SetRTPCValue("ZhanChang_Nmb_Monster_RTPC", monsterCount);
        }

        //消息响应
        private void OnEventMonsterCreate()
        {
            monsterCount++;
            SetBattleAudioRTPC();
        }

        private void OnEventMonsterDeath()
        {
            monsterCount--;
            SetBattleAudioRTPC();
        }

        private void OnEventPlayerCreate()
        {
            playerCount++;
            SetBattleAudioRTPC();
        }

        private void OnEventPlayerDeath()
        {
            playerCount--;
            SetBattleAudioRTPC();
        }

        private void OnEventExitBattle()
        {
            // Zeroed on leaving battle so the next battle starts counting from zero.
            monsterCount = 0;
            playerCount = 0;
            SetBattleAudioRTPC();
        }
    }
}
