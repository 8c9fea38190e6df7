using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Scene object of the practice battle: while a practice runs, an object named
    /// "RuntimeRoleMatCheck" stands in the scene for checking the heroes' role materials (the
    /// material decides their hit effects). InitSceneObj makes it once; DeleteSceneObj removes it.
    /// </summary>
    public static class RuntimeRoleMatCheck
    {
        private static GameObject ms_objScene = null;

        public static void InitSceneObj()
        {
            if (ms_objScene != null)
                return;
            ms_objScene = new GameObject("RuntimeRoleMatCheck");
        }

        public static void DeleteSceneObj()
        {
            if (ms_objScene == null)
                return;
            Object.Destroy(ms_objScene);
            ms_objScene = null;
        }
    }
}
