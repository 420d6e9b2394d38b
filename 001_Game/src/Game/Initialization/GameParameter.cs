/*
 * Identifies the adjustable audio volume and video display settings.
 */
namespace Game.Initialization
{
    public enum GameParameter
    {
        AUDIO_MASTER_VOLUME,
        AUDIO_MUSIC_VOLUME,
        AUDIO_SFX_VOLUME,
        VIDEO_VSYNC_ENABLED,
        VIDEO_FULL_SCREEN,
    }
}
