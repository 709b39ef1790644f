using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared look of every country ball: the flag and face materials on its skinned body, the
/// decoration and tool it wears (their models are the extras), and the joints they hang on.
/// </summary>
public class CountryBallBase : MonoBehaviour {
	public class RandomChoice {
		public string name;
		public float weight;
		public float permission;
		public object data;
	}
	// Same order as the joint fields returned by joints().
	public enum Joint {
		Top,
		Center,
		HandRight
	}

	public SkinnedMeshRenderer renderer;
	public Transform top;
	public Transform center;
	public Transform handRight;
	public Texture defaultFace;

	[SerializeField]
	protected CountryData _country;
	[SerializeField]
	protected ObjectData decoration;
	[SerializeField]
	protected ObjectData toolInHand;
	[SerializeField]
	protected List<GameObject> extras = new List<GameObject>();

	// Per-ball copies of the body's first two material slots: 0 shows the flag, 1 the face.
	[System.NonSerialized]
	Material flagMaterial;
	[System.NonSerialized]
	Material faceMaterial;
	Vector3[] restPositions;
	Quaternion[] restRotations;

	protected virtual void Awake() {
		Transform[] list = joints();
		restPositions = new Vector3[list.Length];
		restRotations = new Quaternion[list.Length];
		for (int i = 0; i < list.Length; i++) {
			if (list[i]) {
				restPositions[i] = list[i].localPosition;
				restRotations[i] = list[i].localRotation;
			}
		}
		updateDisplay();
	}

	Transform[] joints() {
		return new Transform[] { top, center, handRight };
	}

	public Transform getJoint(Joint joint) {
		Transform t = joints()[(int)joint];
		return t ? t : transform;
	}

	public void resetPose() {
		Transform[] list = joints();
		for (int i = 0; i < list.Length; i++) {
			if (list[i]) {
				list[i].localPosition = restPositions[i];
				list[i].localRotation = restRotations[i];
			}
		}
	}

	public void setCountry(CountryData country) {
		_country = country;
		updateDisplay();
	}

	public CountryData getCountry() {
		return _country;
	}

	/// <summary>
	/// A Decoration takes the decoration slot, a Tool the hand and a Full object both; a Full
	/// object already worn leaves both slots when anything new arrives. Null sets nothing.
	/// </summary>
	public virtual void setObject(ObjectData data) {
		if (data == null) return;
		if (decoration && decoration.objectType == ObjectData.ObjectType.Full) {
			decoration = null;
			toolInHand = null;
		}
		if (data.objectType != ObjectData.ObjectType.Tool) decoration = data;
		if (data.objectType != ObjectData.ObjectType.Decoration) toolInHand = data;
		updateDisplay();
	}

	/// <summary>
	/// Removes the object in that slot (Full means the decoration slot), from both slots when it
	/// is a Full object.
	/// </summary>
	public virtual void removeObject(ObjectData.ObjectType objectType) {
		ObjectData target = objectType == ObjectData.ObjectType.Tool ? toolInHand : decoration;
		if (decoration == target) decoration = null;
		if (toolInHand == target) toolInHand = null;
		updateDisplay();
	}

	public void removeObject() {
		decoration = null;
		toolInHand = null;
		updateDisplay();
	}

	/// <summary>
	/// Shows the country's flag and rebuilds the extras: one model per addition of the worn
	/// objects, parented to its joint.
	/// </summary>
	public virtual void updateDisplay() {
		getFlagMaterial().mainTexture = _country ? _country.getTexture() : null;
		foreach (GameObject g in extras) {
			if (g) Destroy(g);
		}
		extras.Clear();
		addExtras(decoration);
		if (toolInHand != decoration) addExtras(toolInHand);
	}

	void addExtras(ObjectData data) {
		if (data == null || data.additions == null) return;
		foreach (ObjectData.Addition addition in data.additions) {
			GameObject model = Instantiate(addition.model);
			model.transform.SetParent(getJoint(addition.joint));
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = Vector3.one;
			extras.Add(model);
		}
	}

	public Material getFlagMaterial() {
		initMaterials();
		return flagMaterial;
	}

	/// <summary>
	/// Null shows the default face.
	/// </summary>
	public virtual void setFace(Texture texture = null) {
		initMaterials();
		faceMaterial.mainTexture = texture ? texture : defaultFace;
	}

	// Lazy, so a ball set up before its Awake (an inactive copy) still works.
	void initMaterials() {
		if (flagMaterial != null) return;
		if (renderer == null) renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		Material[] mats = renderer.sharedMaterials;
		if (mats.Length < 2) System.Array.Resize(ref mats, 2);
		flagMaterial = copy(mats[0]);
		faceMaterial = copy(mats[1]);
		faceMaterial.mainTexture = defaultFace;
		mats[0] = flagMaterial;
		mats[1] = faceMaterial;
		renderer.sharedMaterials = mats;
	}

	static Material copy(Material material) {
		return material ? new Material(material) : new Material(Shader.Find("Standard"));
	}
}
