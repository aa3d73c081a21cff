using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws as an Image whose stencil test passes where the stencil value differs.
/// </summary>
public class EfeitoComMascara : Image
{
    private Material mat;

    public override Material materialForRendering
    {
        get
        {
            // Copied once, so the change does not touch the shared material.
            if (mat == null)
            {
                mat = new Material(base.materialForRendering);
                mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return mat;
        }
    }
}
