using UnityEngine;

namespace Lightning
{
    // Fed by its owner through Update(deltaTime); LightningObject reads it when its UpdateTimeMethodType is CustomTimer.
    public class BaseLightningTimer : MonoBehaviour
    {
        private float deltaTime;

        public virtual void Update(float deltaTime)
        {
            this.deltaTime = deltaTime;
        }

        public virtual float GetDeltaTime()
        {
            return deltaTime;
        }
    }
}
