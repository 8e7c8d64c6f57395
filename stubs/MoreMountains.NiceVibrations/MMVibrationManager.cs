// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): there is no device; a haptic is only recorded.
namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact, None }

    public static class MMVibrationManager
    {
        public static HapticTypes LastHaptic { get; private set; } = HapticTypes.None;
        public static void Haptic(HapticTypes type) => LastHaptic = type;
        public static void Vibrate() => LastHaptic = HapticTypes.MediumImpact;
    }
}
