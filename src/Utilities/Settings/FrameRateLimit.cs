/*
 * Lists the frame-rate caps, each equal to its frames per second, with Unlimited set to -1.
 */
namespace _Project.Develop.Runtime.Utilities.Settings
{
    public enum FrameRateLimit
    {
        FPS30 = 30,
        FPS60 = 60,
        FPS120 = 120,
        FPS144 = 144,
        FPS240 = 240,
        Unlimited = -1
    }
}
