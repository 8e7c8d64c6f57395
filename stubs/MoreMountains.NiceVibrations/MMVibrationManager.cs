// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): there is no device; a haptic is only recorded.
namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager { }
}
