/*
 * Turns a JSON array of design records into a list of Design objects, one per element and in array
 * order. Each Design copies its scalar fields and unpacks the "image_src" array.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using SimpleJSON;
using UnityEngine;

public class Design
{
	public int Id;
	public string Slug;
	public string Title;
	public string Date;
	public string Status;
	public string Link;
	public string ImageSrc;
	public int ImageSrcWidth;
	public int ImageSrcHeight;
    public bool ImageSrcEnable;

    public Design(JSONNode node)
	{
        Id = node["id"].AsInt;
        Slug = node["slug"].Value;
        Title = node["title"].Value;
        Date = node["date"].Value;
        Status = node["status"].Value;
        Link = node["link"].Value;
        // "image_src" is read by position: index 0 is the image URL, 1 the width, 2 the height and
        // 3 an enable flag.
        ImageSrc = node["image_src"].AsArray[0].Value;
        ImageSrcWidth = node["image_src"].AsArray[1].AsInt;
        ImageSrcHeight = node["image_src"].AsArray[2].AsInt;
        ImageSrcEnable = node["image_src"].AsArray[3].AsBool;
	}
}

public class DesignResponse : MonoBehaviour {

	public List<Design> Designes;

    public DesignResponse(string response)
	{
		Designes = new List<Design>();

		JSONNode parsed = JSON.Parse(response);

        var parsedArray = parsed.AsArray;

        // Childs is copied to a list so the loop can index it, and an empty array leaves Designes
        // empty.
        var children = parsedArray.Childs.ToList();

        for (var i = 0; i < children.Count; i++)
        {
            Designes.Add(new Design(children[i]));
        }
	}
}
