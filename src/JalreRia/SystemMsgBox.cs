/*
 * Holds a static helper that picks a title text from the tip type; when no type is given, the
 * table-error type is used.
 */
using UnityEngine;

namespace JalreRia
{
    public class SystemMsgBox
    {
        public static void MessageBox(string tip, TIP_TYPE type = TIP_TYPE.TABLE_ERROR)
        {
            string strTitle = "";
            switch (type)
            {
                case TIP_TYPE.NONE:
                    strTitle = "";
                    break;
                case TIP_TYPE.TABLE_ERROR:
                    strTitle = "Table Error";
                    break;
            }
        }
    }
}
