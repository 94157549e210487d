using UnityEngine;

namespace NightTools.CameraRig
{
    /// <summary>
    /// Moves its object and the orthographic size of its Camera, if it has one. Positions are
    /// given as (x, y, orthographic size).
    /// </summary>
    public class CameraRig : MonoBehaviour
    {
        private static bool locked;

        public float orthSize = 5f;
        public Vector3 target = new Vector3(0f, 0f, 5f);
        public float transitionTime = 1f;

        private Vector3 from;
        private float t = -1f;

        // While locked, TransitionTo does nothing.
        public static void LockCamera(bool doLock)
        {
            locked = doLock;
        }

        public void CutToAt(Vector3 positionAndOrthoSize)
        {
            this.t = -1f;
            this.transform.position = new Vector3(positionAndOrthoSize.x, positionAndOrthoSize.y, this.transform.position.z);
            this.orthSize = positionAndOrthoSize.z;
            Camera cam = this.GetComponent<Camera>();
            if (cam)
            {
                cam.orthographicSize = this.orthSize;
            }
        }

        public void TransitionTo()
        {
            if (!locked)
            {
                this.from = new Vector3(this.transform.position.x, this.transform.position.y, this.orthSize);
                this.t = 0f;
            }
        }

        // Ends a transition under way at its target.
        public void UpdatePositionImmediate()
        {
            if (this.t >= 0f)
            {
                this.CutToAt(this.target);
            }
        }

        private void Update()
        {
            if (this.t < 0f)
            {
                return;
            }
            float s = this.transitionTime > 0f ? this.t + Time.deltaTime / this.transitionTime : 1f;
            this.CutToAt(new Vector3(Mathf.Lerp(this.from.x, this.target.x, s), Mathf.Lerp(this.from.y, this.target.y, s), Mathf.Lerp(this.from.z, this.target.z, s)));
            // CutToAt ended the transition; it goes on until the target is reached.
            if (s < 1f)
            {
                this.t = s;
            }
        }
    }
}
