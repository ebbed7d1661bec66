using System;

/// <summary>
/// The container part of ffprobe's JSON output.
/// </summary>
[Serializable]
public class ProbeFormat
{
    public string filename = "";
    public string duration = "";
    public ProbeTags tags = new ProbeTags();
}
