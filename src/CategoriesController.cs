/*
 * Loads an XML document of categories from the Resources folder in Awake, then in Start builds one
 * UI panel per category element, tinting each panel's material with four random variations of the
 * palette colour picked by the element's "style" index. Choosing a category lists its child
 * elements as buttons that play the named animation and hide the categories panel. Bundle names
 * picked in the creation panel collect in _SelectedBundles and are appended as child elements of a
 * new category before Save writes the file and reloads it. Document is shared with
 * CategoryCreateController, which creates elements in it, so it must exist before that
 * controller's OnEnable runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CategoriesController : MonoBehaviour
{
    public CategoryCreateController creator;
    public AnimationsController AnimationsController;

    public GameObject CategoriesUIPanel;
    public XmlDocument Document;
    public XmlNodeList CategoriesNodes;
    public Transform CategoryParent;
    public GameObject CategoryPanel;
    public Transform BundlesPanel;

    public GameObject BundlePrefab;
    public Transform CategoryScrollRect;
    /// <summary>
    /// Indexed by the integer in each category's "style" attribute; an index outside the list makes
    /// GenerateCategories throw.
    /// </summary>
    public List<Color> Palette = new List<Color>();
    /// <summary>
    /// Colours already returned by GenerateRandomColor, cleared once every palette entry has been
    /// used.
    /// </summary>
    private List<Color> _UsedPalette = new List<Color>();
    /// <summary>
    /// Bundle names toggled on by SelectBundle; AddAllBundlesToCategory consumes them and replaces
    /// the list.
    /// </summary>
    private List<string> _SelectedBundles = new List<string>();

    private void Start()
    {
        GenerateCategories();
    }

    private void Awake()
    {
        _SelectedBundles = new List<string>();
        Document = new XmlDocument();
        // Save writes to this same path, so edits persist to the file that is read here.
        Document.Load(Application.dataPath + "/Resources/categories.xml");
    }

    public void GenerateCategories()
    {
        //Remove all childs first
        for (int i = 0; i < CategoryParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every old child is visited.
            Destroy(CategoryParent.GetChild(i).gameObject);
        }

        UnityEngine.Random.InitState(42);
        CategoriesNodes = Document.GetElementsByTagName("category");
        for (int i = 0; i < CategoriesNodes.Count; i++)
        {
            // Reseeds from the current millisecond, 0 to 999, so the tint values depend on when
            // each panel is built and override the fixed seed above.
            UnityEngine.Random.InitState(DateTime.Now.Millisecond);
            GameObject newCategoryPanel = Instantiate(CategoryPanel);
            newCategoryPanel.transform.SetParent(CategoryParent);
            newCategoryPanel.transform.localScale = Vector3.one;
            newCategoryPanel.transform.Find("Text").GetComponent<Text>().text = GetCategoryName(i);
            // The panel's events component gets the category name, this controller and the
            // CategoriesHolder on the same GameObject.
            newCategoryPanel.GetComponent<CategoryPanelEvents>().CategoryName = GetCategoryName(i);
            newCategoryPanel.GetComponent<CategoryPanelEvents>().loader = this;
            newCategoryPanel.GetComponent<CategoryPanelEvents>().holder = GetComponent<CategoriesHolder>();

            Image thisImage = newCategoryPanel.transform.Find("Image").GetComponent<Image>();
            // Copying the material gives each panel its own instance, so setting colours here
            // leaves the shared material of other panels untouched.
            Material mat = Instantiate(thisImage.material);
            // For example style="2" selects Palette[2]; a non-integer attribute makes int.Parse
            // throw a FormatException.
            Color mainColor = Palette[int.Parse(CategoriesNodes[i].Attributes["style"].Value)];
            // Each of the four shader colour slots gets its own jitter of up to ±0.07 per channel
            // around the same palette colour.
            mat.SetColor("_Color", GenerateColorCloseTo(mainColor));
            mat.SetColor("_Color2", GenerateColorCloseTo(mainColor));
            mat.SetColor("_Color3", GenerateColorCloseTo(mainColor));
            mat.SetColor("_Color4", GenerateColorCloseTo(mainColor));

            thisImage.material = mat;
        }
    }

    public void LoadBundlesFromCategory(string name)
    {
        for (int i = 0; i < BundlesPanel.childCount; i++)
        {
            Destroy(BundlesPanel.GetChild(i).gameObject);
        }

        // FindCategoryNode returns null when no category has this name, and the loop below then
        // throws a NullReferenceException.
        XmlNode thisCategory = FindCategoryNode(name);

        // Each child's Name, its element tag, is the bundle name; AddBundleToCategory stores
        // bundles as empty elements named this way.
        foreach (XmlNode item in thisCategory.ChildNodes)
        {
            GameObject newBundlePanel = Instantiate(BundlePrefab);
            newBundlePanel.transform.SetParent(BundlesPanel);
            newBundlePanel.transform.localScale = Vector3.one;
            newBundlePanel.GetComponent<CategoryBundleInfo>().name = item.Name;
            newBundlePanel.transform.Find("Text").GetComponent<Text>().text = item.Name;
            // Listeners run in the order added: the animation named by the button text plays
            // first, then the categories panel hides.
            newBundlePanel.GetComponent<Button>().onClick.AddListener(() => { PlayAnimEvent(newBundlePanel); } );
            newBundlePanel.GetComponent<Button>().onClick.AddListener(() => { HideCategories(); } );
        }
    }

    /// <summary>
    /// Searches only direct children of a root element named "categories" and returns the first
    /// element whose name attribute matches exactly, or null.
    /// </summary>
    private XmlNode FindCategoryNode(string categoryName)
    {
        XmlElement root = Document.DocumentElement;
        if (root == null || root.Name != "categories")
        {
            return null;
        }

        foreach (XmlNode child in root.ChildNodes)
        {
            // The element-type check comes first because non-element nodes such as text have no
            // Attributes collection to index.
            if (child.NodeType == XmlNodeType.Element && child.Attributes["name"] != null && child.Attributes["name"].Value == categoryName)
            {
                return child;
            }
        }

        return null;
    }

    private void PlayAnimEvent(GameObject obj)
    {
        AnimationsController.PlayAnim(obj.transform.Find("Text").GetComponent<Text>().text, true);
    }

    private void HideCategories()
    {
        CategoriesUIPanel.SetActive(false);
    }

    private string GetCategoryName(int n)
    {
        // Throws if the category element has no name attribute, since the indexer then yields
        // null.
        return CategoriesNodes[n].Attributes["name"].Value;
    }

    public void Save()
    {
        Document.Save(Application.dataPath + "/Resources/categories.xml");
        // Reloading replaces the in-memory nodes with what was just written.
        Document.Load(Application.dataPath + "/Resources/categories.xml");
    }

    public void Delete(string name)
    {
        // When the root is named "categories", the first match is the root, the same node
        // FindCategoryNode searches.
        XmlNode categories = Document.GetElementsByTagName("categories")[0];
        XmlNode node = FindCategoryNode(name);
        categories.RemoveChild(node);
        Save();
        // Rebuilds the category panels and switches from the bundle list back to them.
        GetComponent<CategoriesHolder>().GoToCategoriesPanelFromCategory();
    }

    public void SelectBundle(GameObject obj)
    {
        CategoryBundleInfo bundleInfo = obj.GetComponent<CategoryBundleInfo>();
        // Membership is by name, so two panels with the same name share one selection entry.
        if (_SelectedBundles.Exists(delegate (string b) { return b == bundleInfo.name; }))
        {
            _SelectedBundles.Remove(bundleInfo.name);
            obj.GetComponent<Image>().color = HEXConverter.hexToColor("1D3557");
        }
        else
        {
            _SelectedBundles.Add(bundleInfo.name);
            obj.GetComponent<Image>().color = HEXConverter.hexToColor("fca311");
        }

        // Re-evaluates whether the creation panel's save button may be enabled.
        creator.Activate();
    }

    public List<string> GetSelectedBundles()
    {
        // Returns the live list; because AddAllBundlesToCategory swaps in a new list, references
        // taken earlier keep the old one.
        return _SelectedBundles;
    }

    public void AddCategoryToDocument(XmlElement category)
    {
        XmlNode categories = Document.GetElementsByTagName("categories")[0];
        // Only in memory until Save is called.
        categories.AppendChild(category);
    }

    public void AddAllBundlesToCategory(string category)
    {
        // The category must already be in the document, because AddBundleToCategory finds it by
        // its name attribute.
        foreach (string item in _SelectedBundles)
        {
            AddBundleToCategory(item, category);
        }

        _SelectedBundles = new List<string>();
    }

    public void AddBundleToCategory(string name, string category)
    {
        // Spaces are stripped to form the element name, for example "Hip Hop" becomes <HipHop/>.
        XmlElement theNode = Document.CreateElement(name.Replace(" ", string.Empty));
        // AppendChild returns the node it added, so parentNode is the new bundle element rather
        // than the category.
        XmlNode parentNode = FindCategoryNode(category).AppendChild(theNode);
        Debug.Log("AddBundleToCategory:node = " + parentNode);
    }

    public List<string> GetCategoryBundles(int categoryID)
    {
        List<string> outp = new List<string>();

        // Uses CategoriesNodes, filled by GenerateCategories, so this is only valid after that
        // call; categoryID follows document order.
        XmlNode categoryNode = CategoriesNodes[categoryID];

        foreach (XmlNode item in categoryNode.ChildNodes)
        {
            outp.Add(item.Name);
        }

        return outp;
    }

    /// <summary>
    /// Redraws until it hits a colour not yet used; once all are used it resets the history and
    /// keeps the draw. With three palette entries, the fourth call accepts any colour and the
    /// history holds just that one. An empty palette makes the index throw.
    /// </summary>
    public Color GenerateRandomColor()
    {
        Color outp = Palette[UnityEngine.Random.Range(0, Palette.Count)];
        if (_UsedPalette.Count < Palette.Count)
        {
            while (_UsedPalette.Contains(outp))
            {
                outp = Palette[UnityEngine.Random.Range(0, Palette.Count)];
            }
        }
        else
        {
            _UsedPalette = new List<Color>();
        }

        _UsedPalette.Add(outp);

        // The result is jittered up to ±0.1 per channel.
        return GenerateColorCloseTo(outp, 0.1f);
    }

    public Color GenerateColorCloseTo(Color c)
    {
        // HSV is computed into locals that are not used; the result comes only from RandomColor
        // with a ±0.07 range, so (0.5, 0.5, 0.5) yields each channel somewhere in 0.43 to 0.57.
        float greatestLuminosity = 0.07f;
        float luminosityH, luminosityS, luminosityV;
        RGBToHSV(c, out luminosityH, out luminosityS, out luminosityV);
        return RandomColor(c, greatestLuminosity);
    }

    private Color RandomColor(Color c, float range)
    {
        // The float overload of Random.Range includes both ends, and the results are not clamped
        // to 0..1.
        float r = UnityEngine.Random.Range(-range, range),
              g = UnityEngine.Random.Range(-range, range),
              b = UnityEngine.Random.Range(-range, range);

        // This constructor sets alpha to 1, so the source alpha is dropped.
        return new Color(c.r + r,
                         c.g + g,
                         c.b + b);
    }

    public Color GenerateColorCloseTo(Color c, float range)
    {
        float luminosityH, luminosityS, luminosityV;
        RGBToHSV(c, out luminosityH, out luminosityS, out luminosityV);
        return RandomColor(c, range);
    }

    /// <summary>
    /// Picks the largest channel as V; ties fall through, so blue wins only when strictly greatest
    /// and green only when strictly above red. Offsets 4, 2 and 0 start the hue sextant of blue,
    /// green and red.
    /// </summary>
    void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
    {
        if (rgbColor.b > rgbColor.g && rgbColor.b > rgbColor.r)
        {
            RGBToHSVHelper(4f, rgbColor.b, rgbColor.r, rgbColor.g, out H, out S, out V);
        }
        else if (rgbColor.g > rgbColor.r)
        {
            RGBToHSVHelper(2f, rgbColor.g, rgbColor.b, rgbColor.r, out H, out S, out V);
        }
        else
        {
            RGBToHSVHelper(0f, rgbColor.r, rgbColor.g, rgbColor.b, out H, out S, out V);
        }
    }

    /// <summary>
    /// S = (V − min) / V and H = (offset + (colorone − colortwo) / diff) / 6, wrapped into 0..1.
    /// For (1, 0.5, 0): red branch, diff = 1, H = 0.5 / 6 ≈ 0.083, S = 1, V = 1.
    /// </summary>
    void RGBToHSVHelper(float offset, float dominantcolor, float colorone, float colortwo, out float H, out float S, out float V)
    {
        V = dominantcolor;
        if (V != 0)
        {
            float small = 0;
            if (colorone > colortwo)
            {
                small = colortwo;
            }
            else
            {
                small = colorone;
            }

            float diff = V - small;

            if (diff != 0)
            {
                S = diff / V;
                H = offset + ((colorone - colortwo) / diff);
            }
            else
            {
                S = 0;
                // diff is zero only when all three channels equal V, so colorone − colortwo is
                // zero and H becomes offset / 6.
                H = offset + (colorone - colortwo);
            }

            H = H / 6;
            if (H < 0)
                H = H + 1;
        }
        else
        {
            // Black has no hue or saturation, and dividing by V would fail.
            S = 0;
            H = 0;
        }
    }
}
