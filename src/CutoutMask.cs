using UnityEngine.UI;
using UnityEngine;

public class CutoutMask : Image
{
    private Material cutoutSource;
    private Material cutoutMaterial;

    /// <summary>
    /// The copy is made again only when the base material changes, so rebuilds allocate none.
    /// </summary>
    public override Material materialForRendering
    {
        get
        {
            Material source = base.materialForRendering;
            if (source != cutoutSource)
            {
                if (cutoutMaterial != null)
                {
                    Destroy(cutoutMaterial);
                }
                cutoutSource = source;
                cutoutMaterial = new Material(source);
                // Reverses the stencil test so this image draws only outside its parent mask's shape.
                cutoutMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return cutoutMaterial;
        }
    }
}
