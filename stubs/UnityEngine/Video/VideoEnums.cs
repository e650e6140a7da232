// Stand-in for Unity's video module (UnityEngine.Video): the player's mode enums, with the values the game uses.
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        RenderTexture
    }

    public enum VideoTimeUpdateMode
    {
        GameTime,
        UnscaledGameTime
    }

    public enum VideoAudioOutputMode
    {
        AudioSource
    }
}
