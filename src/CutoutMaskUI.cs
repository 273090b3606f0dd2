using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : MonoBehaviour, IMaterialModifier {

	private Material copy;
	
	public Material GetModifiedMaterial (Material mat)
	{
		// A new material copy replaces the last one on every call, with stencil set to NotEqual so
		// the masked area is cut out.
		if (copy != null)
			Object.Destroy(copy);
		copy = Object.Instantiate(mat);
		Object.DontDestroyOnLoad(copy);
		copy.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);

		return copy;
	}
}
