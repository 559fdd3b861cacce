/*
 * Jitters an object's local position around where it was at Start. Each axis moves on its own
 * toward random offsets within plus or minus its amplitude. Any other change to localPosition is
 * overwritten every frame.
 */
using UnityEngine;

namespace K.Mono
{
    public class KShaker : MonoBehaviour
    {
        [System.Serializable]
        public class CAxisSetting
        {
            public float _Amplitude = 1;
            public float _Speed     = 1;

            public float _Current       = 0;

            protected float _ShakeTarget    = 0;
            protected float _ShakeLerp      = 0;
            protected float _LastCurrent    = 0;

            public void Update()
            {
                // A target of 0, as on the first frame, or a finished move picks a new target. The
                // move starts from the current offset, so the motion stays continuous.
                if (_ShakeTarget == 0 || _ShakeLerp >= 1.0f)
                {
                    _LastCurrent = _Current;
                    _ShakeLerp = 0.0f;
                    _ShakeTarget = Random.Range(-_Amplitude, _Amplitude);
                }

                // At _Speed 1 each move takes about one second, and Lerp clamps the blend once it
                // passes 1.
                _ShakeLerp += Time.deltaTime * _Speed;
                _Current = Mathf.Lerp(_LastCurrent, _ShakeTarget, _ShakeLerp);
            }
        };

        protected Vector3 _OriginalPos;

        public CAxisSetting _AxisX = new CAxisSetting();
        public CAxisSetting _AxisY = new CAxisSetting();
        public CAxisSetting _AxisZ = new CAxisSetting();

        private void Start()
        {
            _OriginalPos = transform.localPosition;
        }

        private void Update()
        {
            _AxisX.Update();
            _AxisY.Update();
            _AxisZ.Update();

            Vector3 newPos = new Vector3();
            newPos.x = _OriginalPos.x + _AxisX._Current;
            newPos.y = _OriginalPos.y + _AxisY._Current;
            newPos.z = _OriginalPos.z + _AxisZ._Current;

            transform.localPosition = newPos;
        }
	}
}
