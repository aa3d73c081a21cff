using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws as an Image whose stencil test passes where the stencil value differs.
/// </summary>
public class EfeitoComMascara : Image
{
    public override Material materialForRendering
    {
        get
        {
            // Copied, so the change does not touch the shared material.
            Material mat = new Material(base.materialForRendering);
            mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return mat;
        }
    }
}
