// Stand-in for UnityEngine.VR: no headset is attached to the host.
namespace UnityEngine.VR
{
    public static class VRDevice
    {
        public static bool isPresent => false;
    }
}
