/*
 * Coroutine helpers that advance a timer once per frame. Each frame they call a callback with the
 * elapsed time, capped at the duration, and a done flag.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Activate.Unity.Util
{
	public class UtilCoroutine
	{
		public UtilCoroutine ()
		{
		}
        /// <summary>
        /// If the duration is zero or negative the loop never runs and the callback is never
        /// called. Otherwise the final call always passes exactly dur with done true. For example,
        /// with dur 1 and frames of 0.4, the calls get 0.4, 0.8 and then 1 with done.
        /// </summary>
        public static IEnumerator ExecuteWithDuration(float dur, Action<float, bool> OnTimeCb)
        {
            float elapsedTime = 0;

            while (elapsedTime < dur)
            {
                elapsedTime += Time.deltaTime;

                bool done = elapsedTime >= dur;
                float clampedT = done ? dur : elapsedTime;

                OnTimeCb(clampedT, done);

                // Waiting for the end of the frame means each later step runs after that frame has
                // rendered.
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Same timing as the first overload, with the extra arguments handed unchanged to every
        /// callback.
        /// </summary>
        public static IEnumerator ExecuteWithDuration(float dur, Action<float, bool, object[]> OnTimeCb, params object[] param)
        {
            float elapsedTime = 0;

            while (elapsedTime < dur)
            {
                elapsedTime += Time.deltaTime;

                bool done = elapsedTime >= dur;
                float clampedT = done ? dur : elapsedTime;

                OnTimeCb(clampedT, done, param);

                yield return new WaitForEndOfFrame();
            }
        }

        public static IEnumerator ExecuteWithDurationSmooth(float dur, Action<float, bool, object[]> OnTimeCb, params object[] param)
        {
            float elapsedTime = 0;

            while (elapsedTime < dur)
            {
                // smoothDeltaTime evens out frame spikes, so the count of callbacks can differ
                // from the deltaTime overloads for the same duration.
                elapsedTime += Time.smoothDeltaTime;

                bool done = elapsedTime >= dur;
                float clampedT = done ? dur : elapsedTime;

                OnTimeCb(clampedT, done, param);

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
