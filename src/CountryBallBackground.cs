using System.Collections;
using UnityEngine;

/// <summary>
/// Display-only ball of menus, openings and endings: loops random idle clips while idleAnimations
/// is not empty.
/// </summary>
public class CountryBallBackground : CountryBallBase {
	public AnimationClip[] idleAnimations = new AnimationClip[0];

	public CountryData country {
		get { return getCountry(); }
		set { setCountry(value); }
	}

	void OnEnable() {
		StartCoroutine(doIdle());
	}

	/// <summary>
	/// A new idle clip starts whenever nothing plays, so a one-off clip runs to its end first.
	/// </summary>
	IEnumerator doIdle() {
		Animation anim = GetComponent<Animation>();
		while (idleAnimations.Length > 0) {
			if (!anim.isPlaying) {
				play(idleAnimations[Random.Range(0, idleAnimations.Length)]);
			}
			yield return null;
		}
	}

	public void doAnimation(AnimationClip clip) {
		play(clip);
	}

	public void setDefaultFace(Texture texture) {
		defaultFace = texture;
		setFace(texture);
	}

	void play(AnimationClip clip) {
		Animation anim = GetComponent<Animation>();
		anim.AddClip(clip, clip.name);
		anim.Play(clip.name);
	}
}
