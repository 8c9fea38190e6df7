namespace JalreRia
{
    /// <summary>
    /// Common head of a platform api reply ({"code":0,"msg":"","data":...}): code 0 is success.
    /// </summary>
    public class JsonInfoBase : IJsonInfo
    {
        public int code = -1;
        public string msg;

        public virtual bool IsSuccess()
        {
            return code == 0;
        }
    }
}
