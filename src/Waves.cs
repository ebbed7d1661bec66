/*
 * Camera image effect that also runs in edit mode. When a shader is set, each frame it draws the
 * source image into the destination through a material built from the "Samples/Waves" shader,
 * passing accumulated time, speed, angle, X and Y amounts and the source resolution; with no
 * shader the image is copied unchanged. The material is created lazily on first use, kept out of
 * saving, and destroyed when the component is disabled.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Samples/Waves")]
public class Waves : MonoBehaviour
{
    public Shader SCShader;
	private Material SCMaterial;

	Material material
	{
		get
		{
			if (SCMaterial == null)
			{
				SCMaterial = new Material(SCShader);
				SCMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			return SCMaterial;
		}
	}

	Vector4 ScreenResolution;

	float TimeX = 1.0f;

	[Range(0.0f, 100.0f)]
	public float Speed = 3.0f;
	[Range(0.0f, 45.0f)]
	public float Angle = 10.0f;
	[Range(0.0f, 0.2f)]
	public float X = 0.06f;
	[Range(0.0f, 0.2f)]
	public float Y = 0.03f;

	void Start()
	{
		// Replaces any inspector-assigned shader with the one found by name; if none is found,
		// OnRenderImage falls back to a plain copy.
		SCShader = Shader.Find("Samples/Waves");

		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
    }

    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
		if (SCShader != null)
		{
			// TimeX starts at 1 and grows by each frame's duration, driving the shader's
			// animation.
			TimeX += Time.deltaTime;
			material.SetFloat("_TimeX", TimeX);
			material.SetFloat("_Speed", Speed);
			material.SetFloat("_Angle", Angle);
			material.SetFloat("_X", X);
			material.SetFloat("_Y", Y);
			material.SetVector("_ScreenResolution", new Vector4(sourceTexture.width, sourceTexture.height, 0.0f, 0.0f));

			Graphics.Blit(sourceTexture, destTexture, material);
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}

	void Update()
    {
       
    }

    void OnDisable()
    {
        // After destruction Unity's null check is true, so the material property builds a new one
        // on the next render.
        if (SCMaterial)
        {
            DestroyImmediate(SCMaterial);
        }
    }
    
}
