/*
 * Checks clamping in GameSettingsState.Normalize and the mapping from volume to decibels in
 * AudioVolume.
 */
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class SettingsTests
    {
        [Fact]
        public void Settings_AreClampedAndReducedMotionTurnsShakeOff()
        {
            var settings = new GameSettingsState { masterVolume = 1.5f, musicVolume = -0.2f, textScale = 3f, reducedMotion = true };
            settings.Normalize();

            // Volumes clamp to 0–1 and text scale to 0.8–1.5; reduced motion turns shake off, and
            // shake stays off after reduced motion is cleared.
            Assert.Equal((1f, 0f, 1.5f, false), (settings.masterVolume, settings.musicVolume, settings.textScale, settings.screenShakeEnabled));
            settings.textScale = 0.1f;
            settings.reducedMotion = false;
            settings.Normalize();
            Assert.Equal((0.8f, false), (settings.textScale, settings.screenShakeEnabled));
        }

        /// <summary>
        /// The pairs fit 20·log10 of the volume, capped at 0 dB above 1 and floored at −80 dB;
        /// 0.00001 would give −100, and zero and NaN also give −80.
        /// </summary>
        [Theory]
        [InlineData(1f, 0f)]
        [InlineData(0.1f, -20f)]
        [InlineData(4f, 0f)]
        [InlineData(0.00001f, -80f)]
        [InlineData(0f, -80f)]
        [InlineData(float.NaN, -80f)]
        public void ToDecibels_MapsVolumeToDecibels(float linear, float decibels)
        {
            Assert.Equal(decibels, AudioVolume.ToDecibels(linear), 4);
        }
    }
}
