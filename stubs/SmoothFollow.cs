// Stand-in for the standard-assets camera script SmoothFollow (not on these machines):
// it keeps its camera behind and above the target.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10f;
        public float height = 5f;

        void LateUpdate()
        {
            if (!target)
                return;
            transform.position = target.position - target.forward * distance + Vector3.up * height;
            transform.LookAt(target);
        }
    }
}
