/*
 * Parses one copy item's id, state and score from LitJson data. AddData reads the state from the
 * key "st", while UpdateData reads it from "state" and changes nothing else.
 */
namespace GameModel
{
    using LitJson;
    using System.Runtime.CompilerServices;

    public class ActCopyItemData
    {
        public int id;
        public int state;
        public int score;

        public static void AddData(JsonData arg, out ActCopyItemData outData)
        {
            ActCopyItemData data = new ActCopyItemData();
            data.id = (int) arg["cid"];
            data.state = (int) arg["st"];
            data.score = (int) arg["score"];
            outData = data;
        }

        public void UpdateData(JsonData arg)
        {
            this.state = (int) arg["state"];
        }
    }
}
