// Stand-in for behaviac (a behaviour-tree runtime): the Workspace that loads trees by name.
using System.Collections.Generic;

namespace behaviac
{
    /// <summary>
    /// Keeps the names of the behaviour trees the game has loaded. No tree is run here.
    /// </summary>
    public class Workspace
    {
        private static readonly Workspace s_Instance = new Workspace();
        private readonly HashSet<string> m_Loaded = new HashSet<string>();

        public static Workspace Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// Loads the tree of that name once; false for an empty name.
        /// </summary>
        public bool LoadBehaviorTree(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
            {
                return false;
            }
            m_Loaded.Add(relativePath);
            return true;
        }
    }
}
