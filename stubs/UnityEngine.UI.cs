// Stand-in for Unity's UnityEngine.UI: Image, with the material it renders with. It draws nothing.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Material material = new Material();

        public virtual Material materialForRendering => material;
    }
}
