/// <summary>
/// Something weapons can damage; HealthUI uses getHealthRate as its bar fill.
/// </summary>
public interface IHittable {
	void damage(DamageData data);
	float getHealthRate();
}
