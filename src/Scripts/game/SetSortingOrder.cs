using UnityEngine;
using UnityEngine.Rendering;

namespace JALMEDEX
{
    public class SetSortingOrder : MonoBehaviour
    {
        public int order = 100;

        // Start is called before the first frame update
        void Start()
        {
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            if(renderer != null)
            {
                renderer.sortingOrder = order;
            }
        }
    }
}
