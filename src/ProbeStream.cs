using System;

/// <summary>
/// One stream of ffprobe's JSON output.
/// </summary>
[Serializable]
public class ProbeStream
{
    public int index;
    public string codec_name = "";
    public string codec_type = "";
    public int width;
    public int height;
    public string r_frame_rate = "";
    public string duration = "";
    public ProbeTags tags = new ProbeTags();
}
