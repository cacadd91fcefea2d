using UnityEngine;

public class Constants
{
	public const float kmphToMps = 1f/3.6f;
	public const float mpsToKmph = 3.6f;

	/// <summary>
	/// Gets the braking distance in meters.
	/// </summary>
	/// <returns>The braking distance in meters</returns>
	/// <param name="speedInMps">Speed in meters per second</param>
	public static float BrakeDistance(float speedInMps)
	{
		// Reaction distance plus braking: at 20 m/s, 20 + 400/16 = 45 m.
		return speedInMps + speedInMps * speedInMps / 16f;
	}
}
