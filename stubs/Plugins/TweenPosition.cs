// Stands in for the UI tween library's TweenPosition: moves the object from `from` to `to` over
// its duration, in world or local space.
using UnityEngine;

namespace garnoNor.UI
{
    public class TweenPosition : MonoBehaviour
    {
        public Vector3 from;
        public Vector3 to;
        public bool worldSpace;
        public float duration = 1f;
        float factor = 1f;

        public void ResetToBeginning()
        {
            factor = 0f;
            Sample();
        }

        public void PlayForward()
        {
            enabled = true;
        }

        void Update()
        {
            if (factor >= 1f)
                return;
            factor = Mathf.Clamp(factor + Time.deltaTime / duration, 0f, 1f);
            Sample();
        }

        void Sample()
        {
            Vector3 v = Vector3.Lerp(from, to, factor);
            if (worldSpace)
                transform.position = v;
            else
                transform.localPosition = v;
        }
    }
}
