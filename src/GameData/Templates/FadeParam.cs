/*
 * Holds a fade's repeat count, times, and its TplNumber interval time.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class FadeParam
    {
        public int times;
        public TplNumber intervalTime;
    }
}
