/// <summary>
/// Told of every hit on a target it registered with; star is null when the star is no longer
/// active.
/// </summary>
public interface TargetObserver
{
    void targetHit(BaseTarget hit, float hitValue, Shuriken star);
}
