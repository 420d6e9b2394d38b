namespace Entities.Services.Time
{
    /// <summary>
    /// Source of game time that TimeService reads and sets; swapped to run time otherwise.
    /// </summary>
    public interface ITimeProvider
    {
        float Time { get; }
        float DeltaTime { get; }
        float UnscaledDeltaTime { get; }
        float TimeScale { get; set; }
    }
}
