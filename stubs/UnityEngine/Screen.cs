// Stand-in for UnityEngine.Screen (the Unity engine is not here): the size of the device's screen, a phone held
// in landscape.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}
