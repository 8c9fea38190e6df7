/*
 * Singleton that listens for three reload messages and forwards each to the matching data layer
 * reload: acts, skills by name, and scenarios. Initialize subscribes the handlers and Destroy
 * removes the same ones, so the two calls are meant to be paired.
 */
using Global;
using GameData;
using GameModel;

namespace JalreRia
{
    public class DataReloadManager : LSSingleton<DataReloadManager>
    {
        public bool Initialize()
        {
            Global.Messenger.AddListener(DgMsgID.ReloadAct_u3d, OnReloadAct);
            Global.Messenger.AddListener<string>(DgMsgID.ReloadSkill_u3d, OnReloadSkill);
            Global.Messenger.AddListener(DgMsgID.ReloadScenario_u3d, OnReloadScenario);
            return true;
        }

        public void Destroy()
        {
            Global.Messenger.RemoveListener(DgMsgID.ReloadAct_u3d, OnReloadAct);
            Global.Messenger.RemoveListener<string>(DgMsgID.ReloadSkill_u3d, OnReloadSkill);
            Global.Messenger.RemoveListener(DgMsgID.ReloadScenario_u3d, OnReloadScenario);
        }
        
        private void OnReloadAct()
        {
            DataLayer.Instance.entityTempData.OnReloadMissile();
            DataLayer.Instance.entityTempData.OnReloadAct();
        }

        /// <summary>
        /// The skill name carried by the message selects which skill is reloaded.
        /// </summary>
        private void OnReloadSkill(string name)
        {
            DataLayer.Instance.skillTplata.OnReloadSkill(name);
        }

        private void OnReloadScenario()
        {
            DataLayer.Instance.scenarioData.OnReloadScenario();
        }
        
    }
}
