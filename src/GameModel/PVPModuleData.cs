/*
 * Holds at most one PVP player's construction parameters: AddPVPUser replaces any stored value,
 * GetPVPUser returns it or null, and RemovePVPUser sets it back to null.
 */
using JalreRia;


namespace GameModel
{
    /// <summary>
    /// pvp玩家数据
    /// </summary>
    public class PVPModuleData : ModelData
    {
        private sEntityConstructionParam m_PVPPlayer = null;

        public override bool Initialize()
        {
            return true;
        }

        public override void Finalized()
        {

        }

        public void AddPVPUser(sEntityConstructionParam Param)
        {
            m_PVPPlayer = Param;
        }

        public sEntityConstructionParam GetPVPUser()
        {
            return m_PVPPlayer;
        }

        public void RemovePVPUser()
        {
            m_PVPPlayer = null;
        }
    }
}
