using UnityEngine.UI;
using UnityEngine;

public class CutoutMask : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material material = new Material(base.materialForRendering);
            // Reverses the stencil test so this image draws only outside its parent mask's shape.
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }
}
