using GameData;

/// <summary>
/// Conversions between the logic types (LVector3, LColor, LSVector) and the engine's Vector3
/// and Color, as extension methods usable from any namespace.
/// </summary>
public static class VisualExtension
{
    public static UnityEngine.Vector3 ToVector3(this LVector3 vec)
    {
        return new UnityEngine.Vector3(vec.x, vec.y, vec.z);
    }

    public static LVector3 ToLVector3(this UnityEngine.Vector3 vec)
    {
        return new LVector3(vec.x, vec.y, vec.z);
    }

    public static UnityEngine.Color ToColor(this LColor color)
    {
        return new UnityEngine.Color(color.r, color.g, color.b, color.a);
    }

    public static LColor ToLColor(this UnityEngine.Color color)
    {
        return new LColor(color.r, color.g, color.b, color.a);
    }

    /// <summary>Logic vector (whole ten-thousandths of a metre) to an engine vector (metres).</summary>
    public static UnityEngine.Vector3 ToVector3(this LSVector vec)
    {
        return LSDataHelper.LSVector2U3DVector(vec).ToVector3();
    }

    public static LVector3 LSVector2U3DVector(this LSVector vec)
    {
        return LSDataHelper.LSVector2U3DVector(vec);
    }

    public static LSVector U3DVector2LSVector(this LVector3 vec)
    {
        return LSDataHelper.U3DVector2LSVector(vec);
    }
}
