/*
 * Names Unity layers as single-bit LayerMask constants and groups them into the camera culling
 * masks the game uses. Getlayer turns a single-layer mask back into its layer index.
 */
using UnityEngine;


namespace JalreRia
{
    public class CameraLayer
    {
        /// <summary>
        /// Layer n is the bit 1 &lt;&lt; n, so Default (1) is layer 0 and TransParentFX (2) is
        /// layer 1. Layers 17, 21 to 28 and 31 have no constant here.
        /// </summary>
        public static LayerMask Nothing = (LayerMask)    0;
        public static LayerMask Default = (LayerMask)    1;
        public static LayerMask TransParentFX = (LayerMask)    2;
        public static LayerMask IgnoreRaycast = (LayerMask)(1 << 2);
        public static LayerMask Three = (LayerMask)(1 << 3);
        public static LayerMask Water = (LayerMask)(1 << 4);
        public static LayerMask UI = (LayerMask)(1 << 5); //UI
        public static LayerMask Six = (LayerMask)(1 << 6);
        public static LayerMask Seven = (LayerMask)(1 << 7);
        public static LayerMask SelfHide = (LayerMask)(1 << 8);//主界面隐藏
        public static LayerMask SelfCharacter = (LayerMask)(1 << 9);//主界面隐藏
        public static LayerMask SelfAttackBox = (LayerMask)(1 << 10);
        public static LayerMask SelfUI = (LayerMask)(1 << 11); //SelfUI 显示到N2
        public static LayerMask SelfBaseScene = (LayerMask)(1 << 12); //SelfBaseScene
        public static LayerMask SelfUIEffect = (LayerMask)(1 << 13); //SelfUIEffect 给在devil 独立摄像机渲染特效
        public static LayerMask SelfBackGround = (LayerMask)(1 << 14);
        public static LayerMask UnColEntity = (LayerMask)(1 << 15);
        public static LayerMask Missile = (LayerMask)(1 << 16);

        public static LayerMask ScenarioLayer = (LayerMask)(1 << 18);

        public static LayerMask ModelTextureLayer = (LayerMask)(1 << 19);
        public static LayerMask ModelTextureTempLayer = (LayerMask)(1 << 20);

        public static LayerMask LasrSecondRenderLayer = (LayerMask)(1 << 29);
        public static LayerMask LastRenderLayer = (LayerMask)(1 << 30);
        

        /// <summary>
        /// The masks are summed, which equals OR because every part is a distinct bit. MainDarkMask
        /// (20502) plus RoleDarkMask (98817) gives exactly MainDefaultMask (119319).
        /// </summary>
        public static LayerMask MainDefaultMask = (LayerMask)(Default + SelfCharacter + UnColEntity + Missile +
                                                              TransParentFX + IgnoreRaycast + Water + SelfBaseScene +
                                                              SelfBackGround);

        public static LayerMask MainDarkMask = (LayerMask)(TransParentFX + IgnoreRaycast + Water + SelfBaseScene +
                                                           SelfBackGround);
        public static LayerMask RoleDarkMask = (LayerMask)(Default + SelfCharacter + UnColEntity + Missile);

        public static LayerMask UIMask = (LayerMask)(SelfUI + SelfUIEffect + ScenarioLayer);

        public static LayerMask ScenarioMask = ScenarioLayer;

        /// <summary>
        /// Plain layer indices matching the ModelTextureLayer bit (19) and the
        /// ModelTextureTempLayer bit (20), for places that take an index instead of a mask.
        /// </summary>
        public static int Layer_ModelTexture = 19;
        public static int Layer_ModelTextureTemp = 20;

        

        /// <summary>
        /// Shifts the mask right until only the value 1 is left and returns that shift count, which
        /// is the highest set bit: 512 (SelfCharacter) gives 9. An empty mask returns 0, the same
        /// as Default. A multi-bit mask reports only its highest layer, so MainDarkMask gives 14.
        /// </summary>
        public static int Getlayer(LayerMask layermask)
        {
            for (int i = 0; i < 32; i++)
            {
                int bitval = layermask.value >> i;

                if (bitval == 0)
                {
                    return 0;
                }

                if (bitval == 1)
                {
                    return i;
                }
            }

            return 0;
        }
    }
}
