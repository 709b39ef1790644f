using System.Reflection;
using UnityEngine.UI;

/// <summary>
/// Sets UI values with or without firing their change events.
/// </summary>
public static class UISetExtensions
{
	static readonly MethodInfo sliderSet = typeof(Slider).GetMethod("Set",
		BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(float), typeof(bool) }, null);

	/// <summary>
	/// Calls the slider's own protected Set, which skips onValueChanged when sendCallback is false.
	/// </summary>
	public static void Set(Slider slider, float value, bool sendCallback)
	{
		sliderSet.Invoke(slider, new object[] { value, sendCallback });
	}
}
