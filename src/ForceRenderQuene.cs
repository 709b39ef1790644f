/*
 * At Start this sets the render queue of every non-null material on the renderer, then removes
 * itself, because the change only needs to happen once.
 */
using UnityEngine;

public class ForceRenderQuene : MonoBehaviour
{
	public int renderQueue = 100;

	private void Start()
	{
		Material[] materials = GetComponent<Renderer>().materials;
		foreach (Material material in materials)
		{
			if (material != null)
			{
				material.renderQueue = renderQueue;
			}
		}
		Destroy(this);
	}
}
