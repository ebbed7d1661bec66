/*
 * Tag block of ffprobe's output; JsonUtility fills fields whose names match JSON keys, and missing
 * tags stay empty strings.
 */
using System;

[Serializable] 
public class ProbeTags
{
	public string title = string.Empty;
	public string major_brand = string.Empty;
	public string minor_version = string.Empty;
	public string compatible_brands = string.Empty;
	public string creation_time = string.Empty;
	public string language = string.Empty;
	public string handler_name = string.Empty;
	public string encoder = string.Empty;
}
