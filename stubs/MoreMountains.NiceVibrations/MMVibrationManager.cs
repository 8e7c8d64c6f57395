// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): there is no device; the game only names the namespace.
namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager { }
}
