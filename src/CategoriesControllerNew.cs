/*
 * Loads the shared category store from an XML file under Application.persistentDataPath when this
 * component wakes, or starts an empty store if the file is absent. It writes the store back to the
 * same file when the application quits. Other components reach the store through the static
 * Categories field, which stays null until this Awake has run.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class CategoriesControllerNew : MonoBehaviour
{
    public static AnimationCategories.Categories Categories;

    private const string CATEGORIES_DATA_PATH = "/temp/Categories.xml";


    private void Awake()
    {
        LoadCategories();
    }

    private void OnApplicationQuit()
    {
        string pathXML = Application.persistentDataPath + CATEGORIES_DATA_PATH;
        SaveCategoriesXML(pathXML);
    }

    private void LoadCategories()
    {
        string pathXML = Application.persistentDataPath + CATEGORIES_DATA_PATH;

        if(File.Exists(pathXML))
        {
            Categories = DeXMLCategories(pathXML);
        }
        else
        {
            Categories = new AnimationCategories.Categories();
        }
    }  

    private void SaveCategoriesXML(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(AnimationCategories.Categories));
        // FileMode.Create truncates an existing file, so each save replaces the whole previous
        // content.
        FileStream stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, Categories);
        stream.Close();
    }

    private AnimationCategories.Categories DeXMLCategories(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(AnimationCategories.Categories));
        AnimationCategories.Categories categories;
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            categories = serializer.Deserialize(stream) as AnimationCategories.Categories;
        }

        return categories;
    }
}
