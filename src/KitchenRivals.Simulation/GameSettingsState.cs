/*
 * Holds player options and repairs them in place when Normalize is called.
 */
using System;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class GameSettingsState
    {
        public float masterVolume = 1f;
        public float musicVolume = 0.8f;
        public float soundEffectsVolume = 1f;
        public float textScale = 1f;
        public bool subtitlesEnabled = true;
        public bool screenShakeEnabled = true;
        public bool reducedMotion;
        public ColorVisionMode colorVisionMode;
        public bool tutorialEnabled = true;

        public void Normalize()
        {
            masterVolume = Clamp01(masterVolume);
            musicVolume = Clamp01(musicVolume);
            soundEffectsVolume = Clamp01(soundEffectsVolume);
            // Text scale is limited to 0.8..1.5, so a saved 2.0 becomes 1.5.
            textScale = Math.Max(0.8f, Math.Min(1.5f, textScale));
            // Reduced motion forces screen shake off, but turning reduced motion off does not turn
            // shake back on.
            if (reducedMotion) { screenShakeEnabled = false; }
        }

        private static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }
    }
}
