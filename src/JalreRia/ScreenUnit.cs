using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Screen size and the mapping between screen pixels and the UI's design space. The UI is
    /// designed at fInitRootWidth x fInitRootHeight and scaled to fit the screen height, so the
    /// UI width grows with a wider screen. GameSetManager writes the static size fields when it
    /// sets the resolution.
    /// </summary>
    public class ScreenUnit
    {
        public static float fInitRootWidth = 960.0f;
        public static float fInitRootHeight = 640.0f;

        public static int width = Screen.width;
        public static int height = Screen.height;
        /// <summary>Design height per screen pixel.</summary>
        public static float FWidAspect = fInitRootHeight / Screen.height;
        /// <summary>Design width per screen pixel.</summary>
        public static float FHeiAspect = fInitRootWidth / Screen.width;
        public static float fScreenScale = (float)Screen.width / Screen.height;

        public ScreenUnit()
        {
            width = Screen.width;
            height = Screen.height;
            FWidAspect = fInitRootHeight / height;
            FHeiAspect = fInitRootWidth / width;
            fScreenScale = (float)width / height;
        }

        /// <summary>Screen pixels per design unit across.</summary>
        public float GetScaleX()
        {
            return width / GetFullWidth();
        }

        /// <summary>Screen pixels per design unit down.</summary>
        public float GetScaleY()
        {
            return height / fInitRootHeight;
        }

        /// <summary>UI width in design units at the current resolution.</summary>
        public float GetFullWidth()
        {
            return width * fInitRootHeight / height;
        }

        public float GetFullHeigh()
        {
            return fInitRootHeight;
        }

        /// <summary>UI width in design units of the whole device screen.</summary>
        public int GetDeviceFullWidth()
        {
            return (int)(Screen.width * fInitRootHeight / Screen.height);
        }

        /// <summary>Screen pixel (origin bottom left) to UI position (origin at the centre).</summary>
        public static Vector2 ScreenPosToUGUIPos(float x, float y)
        {
            float fScale = fInitRootHeight / height;
            return new Vector2((x - width * 0.5f) * fScale, (y - height * 0.5f) * fScale);
        }

        public static Vector2 UGUIPosToScreenPos(float x, float y)
        {
            float fScale = height / fInitRootHeight;
            return new Vector2(x * fScale + width * 0.5f, y * fScale + height * 0.5f);
        }
    }
}
