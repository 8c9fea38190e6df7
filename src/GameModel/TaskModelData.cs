using LitJson;

namespace GameModel
{
    /// <summary>
    /// Task list of the JSON (http) task notice, kept as the server sent it.
    /// </summary>
    public class TaskModelData : ModelData
    {
        public JsonData m_taskList = null;

        public override void UpdateData(JsonData data)
        {
            if (data == null || !data.IsArray)
                return;
            m_taskList = data;
        }

        public override void Clear()
        {
            m_taskList = null;
        }
    }
}
