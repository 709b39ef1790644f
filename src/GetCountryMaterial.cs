/*
 * Swaps each material slot of this renderer that uses replaceMaterial for the parent country
 * ball's flag material; with no country ball among the parents it does nothing.
 */
using UnityEngine;

public class GetCountryMaterial : MonoBehaviour {

	public Material replaceMaterial;

	void Start () {

		CountryBallBase country = GetComponentInParent<CountryBallBase>();

		if(country == null){
			return;
		}

		Material mat = country.getFlagMaterial();

		Renderer r = GetComponent<Renderer>();

		Material[] mats = r.sharedMaterials;

		for(int i = 0; i < mats.Length; i++){
			if(mats[i] == replaceMaterial){
				mats[i] = mat;
			}
		}

		r.sharedMaterials = mats;
	}
}
