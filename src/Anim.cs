using System;

/// <summary>
/// One animation of the catalogue, known by name.
/// </summary>
[Serializable]
public class Anim
{
    public string Name;
}
