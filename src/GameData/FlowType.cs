/*
 * Flow types numbered 0 to 3, with Mecanim as 0 and so the default.
 */
namespace GameData
{
    public enum FlowType
    {
        Mecanim = 0,
        Timeline,
        Flow_ModelTransform,
        Flow_ModelBone,
    }
}
