using System.Diagnostics.CodeAnalysis;

using UnityEngine;

public static class Vector2Utility{
	/// <summary>
	/// Rotates by angle degrees counter-clockwise and keeps the input length. For example, (2,0)
	/// rotated 90 gives (0,2).
	/// </summary>
	public static Vector2 Rotate(Vector2 vec, float angle){
		var a = (Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg + angle) * Mathf.Deg2Rad;
		var res = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
		return res * vec.magnitude;
	}
}
