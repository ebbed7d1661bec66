using System;

/// <summary>
/// One stream of ffprobe's JSON output.
/// </summary>
[Serializable]
public class ProbeStream
{
    public string codec_type = "";
    public ProbeTags tags = new ProbeTags();
}
