/*
 * Holds the audio id string, m_strAudioID, of one group.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AudioPropGroup
    {
        public string m_strAudioID;
    }
}
