/*
 * Pulls duration, codec name, frame size and frame rate out of ffmpeg's text stream banner.
 * Duration, resolution and fps change only when their pattern matches, so a failed match keeps the
 * previous value.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class VideoInformation
{
	public float 			duration = 0.0f;
	public float 			fps = 0.0f;
	public Vector2 			resolution = Vector2.zero;
	public string 			type = string.Empty;

	public void ParseData(string info)
	{
		//dispose and convert the duration time  
		string temp = Regex.Replace(info, "^.*?Duration\\:\\s*", string.Empty, RegexOptions.Singleline);

		// "Duration: 00:01:30.50, start: 0" gives (0*60+1)*60+30.50 = 90.5 seconds; "N/A" fails
		// this check and duration is unchanged.
		if(Regex.IsMatch(temp, "^[0-9]+:[0-9]+:[0-9.]+"))
		{
			string[] durationSplit = Regex.Split(temp, ",");
			string[] times = Regex.Split(durationSplit[0], ":");
			duration = (( int.Parse(times[0]) * 60 + int.Parse(times[1]) ) * 60 + float.Parse(times[2], CultureInfo.InvariantCulture));
		} 

		temp = Regex.Replace(temp, "^.*?Video\\:\\s*", string.Empty, RegexOptions.Singleline);
		if (!string.IsNullOrEmpty (temp)) 
		{
			string[] videoInfoSplit = Regex.Split (temp, " ");
			
			type = videoInfoSplit [0];
		}

		//Get Resolution
		Match m = Regex.Match (temp, @".*\s+([0-9]{3,5}x[0-9]{3,5}).*", RegexOptions.Multiline);
		if (m.Success)
		{
			string[]  resolutions = Regex.Split(m.Groups[1].ToString(),"x");
			resolution = new Vector2 (float.Parse(resolutions[0]),float.Parse(resolutions[1]));
		}

		// Only a whole number preceded by whitespace matches: "25 fps" gives 25, while "29.97 fps"
		// does not match and fps is unchanged.
		m = Regex.Match (temp, @"^.*\s+([0-9]+)\s+fps", RegexOptions.Multiline);
		if (m.Success)
		{
			fps = float.Parse(m.Groups[1].ToString());
		}
	}
}
