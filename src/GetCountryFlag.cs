/*
 * Shows the parent country ball's flag texture on this renderer through a property block, leaving
 * the shared material itself unchanged.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class GetCountryFlag : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        CountryBallBase country = GetComponentInParent<CountryBallBase>();

		MaterialPropertyBlock m = new MaterialPropertyBlock ();
		m.SetTexture ("_MainTex", country.getCountry().getTexture ());
        GetComponent<Renderer> ().SetPropertyBlock (m);

     
	}
}
