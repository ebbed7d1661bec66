using System;

/// <summary>
/// The container part of ffprobe's JSON output.
/// </summary>
[Serializable]
public class ProbeFormat
{
    public string filename = "";
    public int nb_streams;
    public string format_name = "";
    public string duration = "";
    public string size = "";
    public string bit_rate = "";
    public ProbeTags tags = new ProbeTags();
}
