// Stand-in for UnityEngine.U2D (Unity engine): SpriteAtlas.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    /// <summary>
    /// A set of sprites packed together; GetSprite gives a copy of the sprite of that name, or
    /// null when the atlas has none.
    /// </summary>
    public class SpriteAtlas : Object
    {
        [SerializeField] private List<Sprite> m_PackedSprites = new List<Sprite>();

        public int spriteCount
        {
            get { return m_PackedSprites.Count; }
        }

        public Sprite GetSprite(string name)
        {
            Sprite found = m_PackedSprites.Find(s => s != null && s.name == name);
            if (found == null)
            {
                return null;
            }
            Sprite copy = Object.Instantiate(found);
            copy.name = found.name;
            return copy;
        }
    }
}
