// Stand-in for Unity's Keyframe and AnimationCurve (UnityEngine): keys joined by cubic Hermite segments, clamped outside the keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		readonly List<Keyframe> mKeys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return mKeys.ToArray(); }
			set
			{
				mKeys.Clear();
				if (value != null) mKeys.AddRange(value);
				mKeys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return mKeys.Count; } }
		public Keyframe this[int index] { get { return mKeys[index]; } }

		// Returns the new key's index, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int idx = 0;
			while (idx < mKeys.Count && mKeys[idx].time < key.time) idx++;
			if (idx < mKeys.Count && mKeys[idx].time == key.time) return -1;
			mKeys.Insert(idx, key);
			return idx;
		}

		// The new key gets a smooth tangent: the slope between its neighbours (flat at the ends).
		public int AddKey(float time, float value)
		{
			int idx = AddKey(new Keyframe(time, value));
			if (idx < 0) return idx;
			float tan = 0f;
			if (idx > 0 && idx < mKeys.Count - 1) {
				Keyframe prev = mKeys[idx - 1], next = mKeys[idx + 1];
				tan = (next.value - prev.value) / (next.time - prev.time);
			}
			mKeys[idx] = new Keyframe(time, value, tan, tan);
			return idx;
		}

		// No keys gives 0; before the first key or after the last, that key's value.
		public float Evaluate(float time)
		{
			int n = mKeys.Count;
			if (n == 0) return 0f;
			if (time <= mKeys[0].time) return mKeys[0].value;
			if (time >= mKeys[n - 1].time) return mKeys[n - 1].value;
			int i = 1;
			while (mKeys[i].time < time) i++;
			Keyframe k0 = mKeys[i - 1], k1 = mKeys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float s = (time - k0.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
