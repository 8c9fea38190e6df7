/*
 * Holds a designation id with its DesignationState and DesignationTimeType values.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class CDesignationInfo
    {
        public int id;
        public DesignationState status;
        public DesignationTimeType timeType;
    }
}
