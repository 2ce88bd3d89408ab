// Stand-in for Unity's AnimationCurve, Keyframe and Gradient: cubic Hermite evaluation between keys,
// clamped outside the first and last key; gradients from colour and alpha keys. Own code written
// from the scripts' calls and Unity's public manual.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		/// <summary>
		/// Keyframe here keeps no inWeight, outWeight or weightedMode, unlike Unity's, so Evaluate
		/// treats every segment as an unweighted Hermite curve.
		/// </summary>
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { m_keys.AddRange(keys); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set { m_keys = new List<Keyframe>(value); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return m_keys.Count; } }
		public Keyframe this[int index] { get { return m_keys[index]; } }

		/// <summary>Adds a key in time order and returns its index, or -1 if a key already stands at that time.</summary>
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_keys.Count && m_keys[i].time < key.time) i++;
			if (i < m_keys.Count && m_keys[i].time == key.time) return -1;
			m_keys.Insert(i, key);
			return i;
		}

		/// <summary>
		/// Times before the first key and after the last are always clamped. This stub has no
		/// preWrapMode or postWrapMode, unlike Unity, where a curve can loop or ping-pong.
		/// </summary>
		public float Evaluate(float time)
		{
			int n = m_keys.Count;
			if (n == 0) return 0f;
			if (n == 1 || time <= m_keys[0].time) return m_keys[0].value;
			if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
			return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * m0 + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * m1;
		}

		/// <summary>Sets both tangents of the key to one slope, the mean of the slopes to its
		/// neighbours; weight tilts it towards the incoming (positive) or outgoing (negative) side.</summary>
		public void SmoothTangents(int index, float weight)
		{
			if (index < 0 || index >= m_keys.Count) return;
			Keyframe k = m_keys[index];
			float slopeIn = index > 0 ? Slope(m_keys[index - 1], k) : float.NaN;
			float slopeOut = index < m_keys.Count - 1 ? Slope(k, m_keys[index + 1]) : float.NaN;
			float tangent;
			if (float.IsNaN(slopeIn)) tangent = float.IsNaN(slopeOut) ? 0f : slopeOut;
			else if (float.IsNaN(slopeOut)) tangent = slopeIn;
			else tangent = slopeIn * (1f + weight) * 0.5f + slopeOut * (1f - weight) * 0.5f;
			k.inTangent = k.outTangent = tangent;
			m_keys[index] = k;
		}

		static float Slope(Keyframe a, Keyframe b) { return b.time > a.time ? (b.value - a.value) / (b.time - a.time) : 0f; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float s = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color; public float time;
		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>
		/// Both getters return the stored array itself, so writing into it changes the gradient;
		/// Unity returns a copy. There is no GradientMode: Evaluate always blends linearly, with no
		/// Fixed mode.
		/// </summary>
		public GradientColorKey[] colorKeys { get { return m_colorKeys; } set { m_colorKeys = Sorted(value, k => k.time); } }
		public GradientAlphaKey[] alphaKeys { get { return m_alphaKeys; } set { m_alphaKeys = Sorted(value, k => k.time); } }
		public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas) { colorKeys = colors; alphaKeys = alphas; }

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			T[] copy = (T[])keys.Clone();
			Array.Sort(copy, (a, b) => time(a).CompareTo(time(b)));
			return copy;
		}

		public Color Evaluate(float time)
		{
			Color c = Blend(m_colorKeys, k => k.time, k => k.color, time, Color.Lerp);
			c.a = Blend(m_alphaKeys, k => k.time, k => k.alpha, time, Mathf.Lerp);
			return c;
		}

		static V Blend<K, V>(K[] keys, Func<K, float> time, Func<K, V> value, float t, Func<V, V, float, V> lerp)
		{
			if (keys.Length == 0) return value(default(K));
			if (t <= time(keys[0])) return value(keys[0]);
			for (int i = 1; i < keys.Length; i++)
				if (t <= time(keys[i]))
				{
					float span = time(keys[i]) - time(keys[i - 1]);
					return lerp(value(keys[i - 1]), value(keys[i]), span > 0f ? (t - time(keys[i - 1])) / span : 1f);
				}
			return value(keys[keys.Length - 1]);
		}
	}
}
