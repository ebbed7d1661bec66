/*
 * Data carried by one bundle button: display name, address, XML name and list index.
 */
using UnityEngine;

public class CategoryBundleInfo : MonoBehaviour
{
    public string name;
    public string url;
    public string xmlName;
    public int ID;
}
