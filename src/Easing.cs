/*
 * Easing curves that map progress k, normally 0 to 1, onto eased progress. They are grouped by
 * curve family, each with In, Out and InOut static methods. All are pure functions; the only
 * shared state is the Back constants.
 */
using UnityEngine;

public class Easing {

	public static float Linear (float k) {
		return k;
	}

	public class Quadratic
	{
		public static float In (float k) {
			return k * k;
		}

		public static float Out (float k) {
			return k * (2f - k);
		}

		public static float InOut (float k) {
			// InOut variants double k, ease in over the first half and mirror the Out shape over
			// the second, each half scaled by 0.5; e.g. k=0.75 becomes 1.5, then
			// -0.5*(0.5*-1.5-1)=0.875.
			k *= 2f;
			if (k < 1f) return 0.5f * k * k;
			// The assignment inside the expression shifts k before the second factor reads it, so
			// both factors use k-1.
			return -0.5f * ((k = k - 1f) * (k - 2f) - 1f);
		}
	}

	public class Cubic
	{
		public static float In (float k) {
			return k * k * k;
		}

		public static float Out (float k) {
			return 1f + (k = k - 1f) * k * k;
		}

		public static float InOut (float k) {
			k *= 2f;
			if (k < 1f) return 0.5f * k * k * k;
			return 0.5f * ((k = k - 2f) * k * k + 2f);
		}
	}

	public class Quartic
	{
		public static float In (float k) {
			return k * k * k * k;
		}

		public static float Out (float k) {
			return 1f - (k = k - 1f) * k * k * k;
		}

		public static float InOut (float k) {
			k *= 2f;
			if (k < 1f) return 0.5f * k * k * k * k;
			return -0.5f * ((k = k - 2f) * k * k * k - 2f);
		}
	}

	public class Quintic
	{
		public static float In (float k) {
			return k * k * k * k * k;
		}

		public static float Out (float k) {
			return 1f + (k = k - 1f) * k * k * k * k;
		}

		public static float InOut (float k) {
			k *= 2f;
			if (k < 1f) return 0.5f * k * k * k * k * k;
			return 0.5f * ((k = k - 2f) * k * k * k * k + 2f);
		}
	}

	public class Sinusoidal
	{
		public static float In (float k) {
			return 1f - Mathf.Cos(k * Mathf.PI / 2f);
		}

		public static float Out (float k) {
			return Mathf.Sin (k * Mathf.PI / 2f);
		}

		public static float InOut (float k) {
			return 0.5f * (1f - Mathf.Cos(Mathf.PI * k));
		}
	}

	public class Exponential
	{
		public static float In (float k) {
			// 1024^(k-1) equals 2^(10k-10), which is 1/1024 rather than 0 at k=0, hence the
			// explicit 0.
			return k == 0f ? 0f : Mathf.Pow(1024, k - 1);
		}

		public static float Out (float k) {
			// Without the special case, k=1 would give 1-2^-10, just short of 1.
			return k == 1f ? 1f : 1f - Mathf.Pow(2, -10 * k);
		}

		public static float InOut (float k) {
			if (k == 0f) return 0f;
			if (k == 1f) return 1f;
			if ((k *= 2f) < 1f) return 0.5f * Mathf.Pow(1024, k - 1);
			return 0.5f * (-Mathf.Pow(2, -10 * (k - 1)) + 2);
		}
	}

	public class Circular
	{
		public static float In (float k) {
			// For k outside -1..1 the square root argument turns negative and the result is NaN.
			return 1f - Mathf.Sqrt(1f - k * k);
		}

		public static float Out (float k) {
			return Mathf.Sqrt(1f - (k = k - 1f) * k);
		}

		public static float InOut (float k) {
			if ((k *= 2f) < 1f) return -0.5f * (Mathf.Sqrt(1f - k * k) - 1);
			return 0.5f * (Mathf.Sqrt(1f - (k = k - 2f) * k) + 1f);
		}
	}

	public class Elastic
	{
		public static float In (float k)
		{
			if (k == 0f) return 0f;
			if (k == 1f) return 1f;
			// After (k -= 1), k runs from -1 to 0, so 2^(10k) grows the oscillation toward the
			// end. With period 0.4 and phase 0.1 the curve reaches exactly 1 at k=1. At k=0 it
			// would be about -0.001, hence the explicit endpoints.
			return -Mathf.Pow(2, 10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f);
		}

		public static float Out (float k)
		{
			if (k == 0f) return 0f;
			if (k == 1f) return 1f;
			return Mathf.Pow(2, -10 * k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f) + 1;
		}

		public static float InOut (float k)
		{
			if ((k *= 2) < 1) return -0.5f * Mathf.Pow(2, 10 * (k -= 1)) * Mathf.Sin ((k - 0.1f) * 2 * Mathf.PI / 0.4f);
			return Mathf.Pow(2, -10 * (k -= 1)) * Mathf.Sin ((k - 0.1f) * 2 * Mathf.PI / 0.4f) * 0.5f + 1;
		}
	}

	public class Back
	{
		/// <summary>
		/// s is shared by In and Out; InOut uses the separate s2.
		/// </summary>
		static float s = 1.70158f;
		static float s2 = 2.5949094f;

		public static float In (float k)
		{
			return k * k * ((s + 1f) * k - s);
		}

		public static float Out (float k)
		{
			return (k = k - 1f) * k * ((s + 1f) * k + s) + 1f;
		}

		public static float InOut (float k)
		{
			if ((k *= 2f) < 1f) return 0.5f * (k * k * ((s2 + 1) * k - s2));
			return 0.5f * ((k -= 2f) * k * ((s2 + 1) * k + s2) + 2);
		}
	}

	public class Bounce
	{
		public static float In (float k)
		{
			// Mirrors Out in both time and value: In(k)=1-Out(1-k).
			return 1f - Easing.Bounce.Out(1f - k);
		}

		public static float Out (float k)
		{
			// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75; each shifts k to its arc's
			// centre and adds a base height, e.g. k=0.5 falls in the second arc:
			// 7.5625*(0.5-0.5455)^2+0.75 ≈ 0.766.
			if (k < 1 / 2.75f)
				return 7.5625f * k * k;
			else if (k < 2 / 2.75f)
				return 7.5625f * (k -= 1.5f / 2.75f) * k + 0.75f;
			else if (k < 2.5 / 2.75f)
				return 7.5625f * (k -= 2.25f / 2.75f) * k + 0.9375f;
			else
				return 7.5625f * (k -= 2.625f / 2.75f) * k + 0.984375f;
		}

		public static float InOut (float k)
		{
			// Each half runs the full bounce on doubled time, squeezed into half the output range.
			if (k < 0.5f) return Easing.Bounce.In(k * 2) * 0.5f;
			return Easing.Bounce.Out(k * 2 - 1) * 0.5f + 0.5f;
		}
	}
}
