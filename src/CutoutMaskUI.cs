using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : MonoBehaviour, IMaterialModifier {

	private Material copy;
	
	public Material GetModifiedMaterial (Material mat)
	{
		// A new material copy is made on every call, with stencil set to NotEqual so the masked
		// area is cut out.
		copy = Object.Instantiate(mat);
		Object.DontDestroyOnLoad(copy);
		copy.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);

		return copy;
	}
}
