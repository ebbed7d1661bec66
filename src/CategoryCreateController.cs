/*
 * Each time the creation panel is enabled, clears its previous UI, builds a fresh detached
 * "category" element in the shared document with default attributes, creates one colour swatch per
 * palette entry and lists animations not yet filed under any category. Name, info and swatch
 * callbacks write straight into that element's attributes and call Activate, which enables Save
 * only when a bundle is selected and both fields are non-empty. Save appends the element, files
 * the selected bundles under it by its current name and writes the file. An element left unsaved
 * is simply replaced on the next enable.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class CategoryCreateController : MonoBehaviour
{
    public CategoriesController CategoriesController;
    public AnimationsController AnimationsController;
    public CategoriesHolder CategoriesHolder;

    public GameObject CategoryPreview;
    public Image CategoryPreview_image;
    public Text CategoryPreview_text;

    public Button SaveButton;
    public InputField NameField;
    public InputField InfoField;
    public Transform ColorsPanel;
    public GameObject ColorsPrefab;
    public Transform BundlesPanel;
    public GameObject BundlePrefab;

    /// <summary>
    /// Detached from the document until Save appends it.
    /// </summary>
    private XmlElement category;

    private void OnEnable()
    {
        ResetPanel();

        category = CategoriesController.Document.CreateElement("category");
        category.SetAttribute("name", "Category");
        category.SetAttribute("info", "Category Info");
        // Style "0" matches the first swatch, which the loop also selects when i is 0.
        category.SetAttribute("style", 0.ToString());

        for (int i = 0; i < CategoriesController.Palette.Count; i++)
        {
            UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
            GameObject newCatStyle = Instantiate(ColorsPrefab);
            newCatStyle.transform.SetParent(ColorsPanel);
            newCatStyle.transform.localScale = Vector3.one;
            Image thisImage = newCatStyle.GetComponent<Image>();
            // Each swatch gets its own material copy, which the click handler later shows in the
            // preview.
            Material newMat = Instantiate(thisImage.material);
            Color mainColor = CategoriesController.Palette[i];
            newMat.SetColor("_Color", CategoriesController.GenerateColorCloseTo(mainColor));
            newMat.SetColor("_Color2", CategoriesController.GenerateColorCloseTo(mainColor));
            newMat.SetColor("_Color3", CategoriesController.GenerateColorCloseTo(mainColor));
            newMat.SetColor("_Color4", CategoriesController.GenerateColorCloseTo(mainColor));

            thisImage.material = newMat;

            // newMat and mainColor are declared inside the loop, so each closure captures that
            // swatch's own values.
            newCatStyle.GetComponent<Button>().onClick.AddListener(() => { ChangeCategoryColor(newMat, mainColor); });
            if (i == 0)
            {
                // Applying the first swatch at once keeps the preview and the style attribute in
                // step from the start.
                ChangeCategoryColor(newMat, mainColor);
            }
        }

        LoadAwailableBundles();
    }

    private void ResetPanel()
    {
        // Destroy is deferred, so every child is visited despite removal.
        for (int i = 0; i < BundlesPanel.childCount; i++)
        {
            Destroy(BundlesPanel.GetChild(i).gameObject);
        }
        for (int i = 0; i < ColorsPanel.childCount; i++)
        {
            Destroy(ColorsPanel.GetChild(i).gameObject);
        }
        NameField.text = string.Empty;
        InfoField.text = string.Empty;
        CategoryPreview_text.text = "Category";
    }

    private void LoadAwailableBundles()
    {
        for (int i = 0; i < AnimationsController.GetAnimationsInfo().Count; i++)
        {
            // An animation is offered only if no element anywhere in the document uses its name as
            // a tag; "Wave" stored as <Wave/> in any category is skipped.
            if (CategoriesController.Document.GetElementsByTagName(AnimationsController.GetAnimationsInfo()[i].Name).Count == 0)
            {
                //check if this bundle already exist in a category, so that we don't repeat
                GameObject newBundlePanel = Instantiate(BundlePrefab);
                newBundlePanel.transform.SetParent(BundlesPanel);
                newBundlePanel.transform.localScale = Vector3.one;
                newBundlePanel.GetComponent<CategoryBundleInfo>().url = AnimationsController.GetAnimationsInfo()[i].UIAnimBundleURL;
                newBundlePanel.GetComponent<CategoryBundleInfo>().name = AnimationsController.GetAnimationsInfo()[i].Name;
                // ID is the index into the GetAnimationsInfo list.
                newBundlePanel.GetComponent<CategoryBundleInfo>().ID = i;
                newBundlePanel.GetComponent<CategoryBundleInfo>().xmlName = AnimationsController.GetAnimationsInfo()[i].AnimXmlName;
                newBundlePanel.transform.Find("Text").GetComponent<Text>().text = AnimationsController.GetAnimationsInfo()[i].Name;

                // CategoriesController toggles the selection and then calls Activate.
                newBundlePanel.GetComponent<Button>().onClick.AddListener(delegate { CategoriesController.SelectBundle(newBundlePanel); });
            }
        }
    }

    public void Activate()
    {
        if (CategoriesController.GetSelectedBundles().Count != 0 && NameField.text != string.Empty && InfoField.text != string.Empty)
        {
            SaveButton.interactable = true;
        }
        else
        {
            SaveButton.interactable = false;
        }
    }

    public void Save()
    {
        // Disabled first so the button stays off until Activate runs again.
        SaveButton.interactable = false;

        CategoriesController.AddCategoryToDocument(category);
        // AddCategoryToDocument must come first. The preview text equals the name attribute, since
        // NameChanged sets both and each starts as "Category", so FindCategoryNode finds the
        // just-added element.
        CategoriesController.AddAllBundlesToCategory(CategoryPreview_text.text);
        CategoriesController.Save();

        CategoriesHolder.GotoCategoriesPanel();
    }

    public void NameChanged(string name)
    {
        CategoryPreview_text.text = name;
        category.SetAttribute("name", name);
        Activate();
    }

    public void InfoChanged(string info)
    {
        category.SetAttribute("info", info);
        Activate();
    }

    public void ChangeCategoryColor(Material mat, Color c)
    {
        CategoryPreview_image.material = mat;
        // FindIndex gives the swatch's palette index, for example "2" for the third swatch, which
        // GenerateCategories later reads back as Palette[2]; a colour not in the palette gives
        // "-1".
        category.SetAttribute("style", CategoriesController.Palette.FindIndex(delegate (Color col) { return col == c; }).ToString());
        Activate();
    }
}
