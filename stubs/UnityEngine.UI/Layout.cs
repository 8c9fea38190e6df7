// Stand-in for UnityEngine.UI (Unity UI): GraphicRaycaster and the layout group the game uses.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Lets the Graphics of its Canvas take pointer input.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }

    /// <summary>
    /// Arranges its children; nothing is laid out here because nothing is drawn.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
