using System;
using UnityEngine;

/// <summary>
/// A camera image effect whose blur rises, holds and clears in cycles from when it is enabled.
/// </summary>
public class AnimatedBlur : MonoBehaviour
{
    public AnimatedBlurData data = new AnimatedBlurData();
    public float Strength { get; private set; }
    private float startTime;
    private Material material;

    void OnEnable()
    {
        startTime = Time.time;
        Strength = 0;
    }

    void Update()
    {
        Strength = StrengthAt(Time.time - startTime);
    }

    public float StrengthAt(float t)
    {
        float length = data.blurTime + data.blurDuration + data.unblurTime;
        if (t < data.blurBeginTime || length <= 0)
            return 0;
        float cycle = Mathf.Floor((t - data.blurBeginTime) / length);
        if (cycle >= data.count)
            return 0;
        float p = t - data.blurBeginTime - cycle * length;
        if (p < data.blurTime)
            return p / data.blurTime;
        if (p < data.blurTime + data.blurDuration)
            return 1;
        return 1 - (p - data.blurTime - data.blurDuration) / data.unblurTime;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (material == null)
            material = new Material((Shader)null);
        material.SetFloat("_BlurSize", Strength);
        Graphics.Blit(source, destination, material);
    }
}

/// <summary>
/// When the blur starts, how long it rises, holds and clears, and how many cycles run.
/// </summary>
[Serializable]
public class AnimatedBlurData
{
    public float blurBeginTime;
    public float blurTime;
    public float blurDuration;
    public float unblurTime;
    public uint count;
}
