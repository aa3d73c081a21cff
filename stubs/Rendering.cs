// Stand-in for Unity's rendering namespaces the scripts name: UnityEngine.Rendering (the stencil
// CompareFunction value they use), and UnityEngine.Rendering.Universal, UnityEngine.UIElements and
// UnityEngine.InputSystem.UI, which the scripts only import. No render pipeline, no UI Toolkit.
namespace UnityEngine.Rendering
{
    public enum CompareFunction
    {
        /// <summary>6, the stencil test's number for "not equal", so a material value set from it is not 0.</summary>
        NotEqual = 6,
    }
}

namespace UnityEngine.Rendering.Universal
{
    internal static class Placeholder { }
}

namespace UnityEngine.UIElements
{
    internal static class Placeholder { }
}

namespace UnityEngine.InputSystem.UI
{
    internal static class Placeholder { }
}
