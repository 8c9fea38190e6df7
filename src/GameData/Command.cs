using System;

namespace GameData
{
    /// <summary>Kinds of lockstep commands.</summary>
    public enum Command_Type : byte
    {
        None = 0,
        Joystick = 1,
        Keyboard_KeyUp = 2,
        SummonSwithTeam = 3,
        PreloadSceneFinish = 4,
    }

    /// <summary>Action ids a key or UI button sends in Command.input.</summary>
    public enum Input_id : ushort
    {
        none = 0,
        normal = 1,
        skillA = 2,
        skillB = 3,
        skillC = 4,
        skillD = 5,
        skillMagic = 6,
        dash = 7,
        evade = 8,
        skipfight = 9,
        returncity = 10,
        show_view = 11,
        assist_call = 12,
        assist_call_end = 13,
        skillAEnd = 14,
        skillStorageB = 15,
        skillStorageBEnd = 16,
        skillStorageC = 17,
        skillStorageCEnd = 18,
        skillStorageD = 19,
        skillStorageDEnd = 20,
    }

    /// <summary>
    /// One player input for one lockstep frame: its kind, the action id, the stick angle
    /// (degrees, -1 = released), whether a key is pressed or released, and for a hero swap the
    /// template of the hero to swap in.
    /// </summary>
    [Serializable]
    public class Command
    {
        public byte type;
        public ushort input;
        public int moveAngle = -1;
        public bool isKeyPress = true;
        public int brotherTemplateID;
        public int seatIndex;
        public int frameIndex;

        public Command Clone()
        {
            return (Command)MemberwiseClone();
        }

        public void Reset()
        {
            type = 0;
            input = 0;
            moveAngle = -1;
            isKeyPress = true;
            brotherTemplateID = 0;
        }

        public override string ToString()
        {
            return string.Format("Command(type:{0} input:{1} angle:{2} press:{3} seat:{4} frame:{5})", type, input, moveAngle, isKeyPress, seatIndex, frameIndex);
        }
    }
}
