/*
 * Holds a navigation target type and string arguments. They are either set directly or parsed from
 * a table string of the form type|arg;arg. Arguments are read back by index as strings or ints,
 * and missing entries give an empty string or 0.
 */
using GameData;

namespace JalreRia
{
    
    public class GoToUIPathParam
    {
        public eGoToPathType type { get; private set; }
        private string[] m_argArr;

        public GoToUIPathParam(eGoToPathType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Example: "3|10;20" gives type 3 and args ["10","20"]. Each segment after the first
        /// replaces the args, so "3|a|b" keeps only ["b"]. Null or empty input leaves type at its
        /// default and no args.
        /// </summary>
        public GoToUIPathParam(string tblStr)
        {
            if (string.IsNullOrEmpty(tblStr))
            {
                return;
            }

            int nType = 0;
            string[] arrStr1 = tblStr.Trim().Split('|');
            for (int i = 0; i < arrStr1.Length; i++)
            {
                string item = arrStr1[i];
                if (i == 0)
                {
                    // On a non-numeric type the error is logged, and TryParse leaves nType at 0,
                    // so type becomes the enum's 0 value.
                    if (!int.TryParse(item, out nType))
                        LSLog.LogError("GoToUIPathParam type error : str="+tblStr);
                    type = (eGoToPathType) nType;
                }
                else
                {
                    SetParam(item.Split(';'));
                }
            }
        }

        public void SetParam(params string[] args)
        {
            m_argArr = args;
        }

        /// <summary>
        /// A missing or non-numeric argument yields 0.
        /// </summary>
        public int GetInt(int index)
        {
            string tmp = GetParam(index);
            int num = 0;
            int.TryParse(tmp, out num);
            return num;
        }

        public bool IsParamValid()
        {
            if (m_argArr != null && m_argArr.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Indexes past the end return an empty string instead of throwing.
        /// </summary>
        public string GetParam(int index)
        {
            if (IsParamValid() && m_argArr.Length > index)
            {
                return m_argArr[index];
            }

            return "";
        }
    }
}
