/// <summary>
/// Lets a component of a ball rewrite the damage the ball takes.
/// </summary>
public interface IHitFilter {
	DamageData processDamage(DamageData data);
}
