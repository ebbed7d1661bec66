/*
 * Root of ffprobe's JSON output as filled by JsonUtility: streams plus container format.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProbeInfo
{
	public List<ProbeStream> streams = new List<ProbeStream>();
	public ProbeFormat format = new ProbeFormat ();
}
