/// <summary>
/// A victory condition that runs against a clock.
/// </summary>
public interface ITimeLimitedObjective
{
    float RemainingTime { get; }
}
