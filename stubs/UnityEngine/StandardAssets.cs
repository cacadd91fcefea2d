// Stand-in for the Unity Standard Assets image effects ImageEffectBase and MotionBlur (global namespace, as
// the Standard Assets scripts are): camera behaviours with a shader and a material made from it. They
// change no picture, since the stand-in renders none.
using UnityEngine;

[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;

	private Material m_Material;

	protected virtual void Start()
	{
		// Image effects are always supported here; without a shader the effect turns itself off.
		if (!shader)
		{
			enabled = false;
			return;
		}
	}

	protected Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_Material)
		{
			DestroyImmediate(m_Material);
		}
	}
}

/// Blurs the camera image by blending in the previous frames; only its enabled state matters here.
[AddComponentMenu("Image Effects/Motion Blur (Color Accumulation)")]
public class MotionBlur : ImageEffectBase
{
}
