using UnityEngine;

/// <summary>
/// Marks a field that the editor draws as a button calling the named method.
/// </summary>
public class InspectorButtonAttribute : PropertyAttribute
{
	public readonly string methodName;

	public InspectorButtonAttribute(string methodName)
	{
		this.methodName = methodName;
	}
}
