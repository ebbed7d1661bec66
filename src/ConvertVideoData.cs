/// <summary>
/// Bundles a ProbeInfo with three path strings, each starting as empty rather than null.
/// </summary>
public class ConvertVideoData {
	public ProbeInfo info = new ProbeInfo();
	public string resVideoPath = string.Empty;
	public string resAlphaVideoPath = string.Empty;
	public string resAudioPath = string.Empty;
}
