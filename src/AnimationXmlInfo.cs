using System;
using UnityEngine;

/// <summary>
/// A catalogue entry: the animation's pack, version and settings XML addresses, and its tile.
/// </summary>
[Serializable]
public class AnimationXmlInfo : Anim
{
    public string UIAnimBundleURL;
    public string AnimBundleVersionURL;
    public string AnimXmlURL;
    public string AnimXmlName = "";
    [NonSerialized] public TextAsset AnimXml;
    [NonSerialized] public UIAnimController UIAnimController;
    public bool Loaded;
}
