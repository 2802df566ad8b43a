using UnityEngine;

namespace RC
{
    /// <summary>
    /// Base of the dashboard gauges fed by the rover's parts: a gauge subscribes to its parts'
    /// reports in OnEnable and leaves them in OnDisable, calling these first.
    /// </summary>
    public abstract class BaseCarIndicator : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
