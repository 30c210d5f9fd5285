/*
 * Converts linear volume to decibels: 1 gives 0 dB, 0.5 about -6 dB, and zero, negatives or NaN
 * give -80.
 */
namespace KitchenRivals.Simulation
{
    public static class AudioVolume
    {
        public static float ToDecibels(float linear)
        {
            if (float.IsNaN(linear) || linear <= 0f)
            {
                return -80f;
            }

            return (float)System.Math.Max(-80d, 20d * System.Math.Log10(System.Math.Min(1f, linear)));
        }
    }
}
