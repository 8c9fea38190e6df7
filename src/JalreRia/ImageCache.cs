/*
 * Records one pending image assignment: a sprite name plus its target, which is an Image, a
 * RawImage or an atlas-load callback. The Image constructor captures the image's current colour
 * and alpha, and SetImageSprite reapplies that colour when a sprite is set. hasSameCom lets a
 * newer entry mark this one as overridden when both point at the same component. After that,
 * SetImageSprite on the overridden entry no longer assigns sprites.
 */
namespace JalreRia
{
    using Model;
    using UEGUI;
    using UnityEngine;
    using UnityEngine.UI;

    public class ImageCache
    {
        private Image imageCache;
        private float colorAlpha;
        private RawImage rayImageCache;
        private Color originalColor;
        public Callback<string, string> LoadAtlasCall;
        /// <summary>
        /// Set to true only by the Image constructor. The RawImage constructor sets it to false,
        /// and the callback constructor leaves it at its default of false.
        /// </summary>
        public bool isImage { get; set; }
        public string spriteName;
        /// <summary>
        /// Set by hasSameCom. Once true, SetImageSprite stops assigning sprites; SetRawImageTexture
        /// does not check it.
        /// </summary>
        public bool bOverride;

        public ImageCache(string spriteName, Image imageCache)
        {
            this.bOverride = false;
            this.colorAlpha = 1f;
            this.spriteName = spriteName;
            this.imageCache = imageCache;
            this.isImage = true;
            // imageCache must not be null here; reading its colour would throw.
            this.colorAlpha = this.imageCache.color.a;
            this.originalColor = this.imageCache.color;
        }

        /// <summary>
        /// Entries built with only a callback have no component, so SetImageSprite,
        /// SetRawImageTexture and SetSelfSize do nothing on them.
        /// </summary>
        public ImageCache(string spriteName, Callback<string, string> call)
        {
            this.bOverride = false;
            this.colorAlpha = 1f;
            this.spriteName = spriteName;
            this.LoadAtlasCall = call;
        }

        /// <summary>
        /// Marks this entry, not the argument, as overridden when both share the same Image or
        /// RawImage. The null checks make two component-less entries never match. A null argument
        /// throws.
        /// </summary>
        public bool hasSameCom(ImageCache cache)
        {
            if (((this.imageCache != null) && (this.imageCache == cache.imageCache)) || ((this.rayImageCache != null) && (this.rayImageCache == cache.rayImageCache)))
            {
                this.bOverride = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An Image takes priority when present. Otherwise the RawImage, if any, is resized.
        /// </summary>
        public void SetSelfSize()
        {
            if (this.imageCache != null)
            {
                this.imageCache.SetNativeSize();
            }
            else if (this.rayImageCache != null)
            {
                this.rayImageCache.SetNativeSize();
            }
        }

        public ImageCache(string spriteName, RawImage rayImageCache)
        {
            this.bOverride = false;
            this.colorAlpha = 1f;
            this.isImage = false;
            this.spriteName = spriteName;
            this.rayImageCache = rayImageCache;
        }

        /// <summary>
        /// Does nothing unless an Image is held. A null sprite only logs the name and scene path.
        /// An overridden entry leaves the image unchanged.
        /// </summary>
        public void SetImageSprite(Sprite sprite, bool bUseSelfSize = false)
        {
            if (this.imageCache != null)
            {
                if (sprite == null)
                {
                    LSLog.LogErrorFormat("\x8bbe\x7f6e\x56fe\x7247\x65f6,sprite\x672a\x52a0\x8f7d\x6210\x529f:{0}\xff0cImage={1}", new object[] { this.spriteName, this.imageCache.transform.PathFromRoot() });
                }
                else if (!this.bOverride)
                {
                    this.imageCache.color = this.originalColor;
                    this.imageCache.color.SetA(this.colorAlpha);
                    this.imageCache.sprite = sprite;
                    // overrideSprite is set as well because Image renders overrideSprite in
                    // preference to sprite when it is non-null.
                    this.imageCache.overrideSprite = sprite;
                    if (bUseSelfSize)
                    {
                        this.imageCache.SetNativeSize();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a RawImage is held. A null texture is logged and the current texture
        /// is kept.
        /// </summary>
        public void SetRawImageTexture(Texture2D textrue, bool bUseSelfSize = false)
        {
            if (this.rayImageCache != null)
            {
                if (textrue == null)
                {
                    LSLog.LogErrorFormat("Setting RawImage {0},the loaded Texture2D is null", new object[] { this.rayImageCache.name });
                }
                else
                {
                    this.rayImageCache.texture = textrue;
                    if (bUseSelfSize)
                    {
                        this.rayImageCache.SetNativeSize();
                    }
                }
            }
        }
    }
}
