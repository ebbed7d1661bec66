using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lookup textures that Lut_ filters take, found by name.
/// </summary>
public class LutTextureContainer : MonoBehaviour
{
    public List<Texture2D> Textures = new List<Texture2D>();
    private static LutTextureContainer instance;

    void Awake()
    {
        instance = this;
    }

    public static Texture2D GetTextureByName(string name)
    {
        return instance.Textures.Find(texture => texture.name == name);
    }
}
