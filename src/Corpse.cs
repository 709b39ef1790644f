using UnityEngine;

/// <summary>
/// What a dead ball leaves behind, in its place and with its flag.
/// </summary>
public class Corpse : MonoBehaviour {
	public Renderer renderer;

	public void initWithCountry(CountryBall ball) {
		transform.position = ball.transform.position;
		transform.rotation = ball.transform.rotation;
		transform.localScale = ball.transform.localScale;
		renderer.sharedMaterial = ball.getFlagMaterial();
	}
}
