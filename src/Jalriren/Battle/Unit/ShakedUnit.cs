/*
 * Jitters this object's local position in a short burst after StartShake and holds it at the local
 * origin otherwise. Update counts _shakedTime down by frame time and picks a new random offset
 * whenever the remaining count times the interval reaches the time left.
 */
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class ShakedUnit : MonoBehaviour
    {
        const float SHAKE_START_TIME = 0.2f;

        const float SHAKE_INVERVAL = 0.04f;

        const int SHAKE_START_COUNT = 5;

        const float SHAKE_RANGE = 0.25f;

        float _shakedTime;
        int _shakedCount;

        public void StartShake()
        {
            _shakedTime = SHAKE_START_TIME;
            _shakedCount = SHAKE_START_COUNT;
        }

        void Update()
        {
            if (_shakedTime <= 0f)
            {
                _shakedTime = 0f;
                // This runs every idle frame, so any other local position set on this object is
                // reset to zero.
                transform.localPosition = new Vector3(0f, 0f, 0f);
                return;
            }

            // From 5 and 0.2 s it jitters at once, then when the time left drops to 0.16, 0.12,
            // 0.08 and 0.04 s; at most one jitter happens per frame, so slow frames give fewer.
            if (_shakedCount * SHAKE_INVERVAL >= _shakedTime )
            {
                float x = UnityEngine.Random.Range(-SHAKE_RANGE, SHAKE_RANGE);
                float y = UnityEngine.Random.Range(-SHAKE_RANGE, SHAKE_RANGE);
                transform.localPosition = new Vector3(x, y, 0f);
                --_shakedCount;
            }
            
            _shakedTime -= Time.deltaTime;
        }
    }
}
