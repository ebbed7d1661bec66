/*
 * Drives the category screens: a list of categories, a form for a new category and a view of one
 * category's animations, with OpenPanel keeping at most one of them active. Each screen is rebuilt
 * from the static store on CategoriesControllerNew when it opens, using row prefabs that call back
 * into this controller. The form keeps its pending color and animations in two fields that
 * OpenNewCategoryPanel resets and the row controls fill. AddNewCategory then checks them and
 * writes the entry. Clicking an animation plays it through PacksController and closes the screens
 * on success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICategoriesController : MonoBehaviour
{
    private enum CategoriesPanels { None, Categories, NewCategory, DisplayCategory }

    [Header("UI Elements")]
    public Button OpenCategoriesBtn;

    public GameObject CategoriesPanel;
    public GameObject CategoriesPanelLayout;

    public Button CreateCategoryBtn;

    public GameObject NewCategoryPanel;
    public GameObject NewCategoriesAnimationsLayout;

    public InputField NewCategoryNameInput;
    public InputField NewCategoryInfoInput;
    public Transform NewCategoryColorsLayout;
    public Image NewCategoryExampleImage;
    public Text NewCategoryExampleText;

    public GameObject DisplayCategoryPanel;
    public GameObject DisplayCategoryAnimationsLayout;
    public Text DisplayCategoryName;
    public Button DisplayCategoryDeleteCategoryBtn;

    [Header("Prefabs")]
    public GameObject CategoryPrefab;
    public GameObject NewCategoryAnimationPrefab;
    public GameObject NewCategoryColorSelectPrefab;
    public GameObject DisplayCategoryAnimationPrefab;
    public Shader GradientShader;

    [Header("Lincks")]
    public PacksController PacksController;
    public TreeCategoriesController TreeCategoriesController;

    [Header("Const")]
    public List<Color> CategiriesColors = new List<Color>();

    /// <summary>
    /// Color.white marks that no color has been chosen. ClearNewCategoryPrevInformation sets it,
    /// and AddNewCategory checks for it.
    /// </summary>
    private Color _newCategorySelectedColor;
    /// <summary>
    /// This list is null until ClearNewCategoryPrevInformation creates it. OpenNewCategoryPanel
    /// must therefore run before any row adds to it or AddNewCategory reads its Count.
    /// </summary>
    private List<Anim> _newCategorySelectedAnimations;

    private const float COLOR_DIFF = 0.000001f;

    private void Awake()
    {
        Initializing();
    }

    private void Initializing()
    {
        OpenCategoriesBtn.onClick.AddListener(OpenCategoriesPanel);
    }

    public void OpenCategoriesPanel()
    {
        OpenPanel(CategoriesPanels.Categories);
        // Unity defers Destroy to the end of the frame, so the old cards still sit under the
        // layout while the new ones are added in this frame.
        DestroyAllClild(CategoriesPanelLayout.transform);

        List<AnimationCategories.Category> categories = CategoriesControllerNew.Categories.GetCategories();

        foreach (AnimationCategories.Category cat in categories)
        {
            AddCategoryToCategoriesLayout(cat);
        }

        // Rebuilds the tree view from the same store, next to the card grid.
        TreeCategoriesController.AddCategories();
    }
    
    private void AddCategoryToCategoriesLayout(AnimationCategories.Category category)
    {
        GameObject newCategory = Instantiate(CategoryPrefab);
        newCategory.transform.SetParent(CategoriesPanelLayout.transform);
        newCategory.transform.localScale = Vector3.one;

        newCategory.GetComponent<UICategoryController>().SetCategoryInfo(category, this);
    }

    public void OpenNewCategoryPanel()
    {
        OpenPanel(CategoriesPanels.NewCategory);

        // Clearing must come first, because it creates the selected-animations list that the new
        // rows will add to.
        ClearNewCategoryPrevInformation();
        CreateNewCategoryColorSelects();

        // Animations already placed in a category are left out of the choices.
        List<Anim> animations = GetUnusedAnimations();

        foreach(Anim anim in animations)
        {
            AddAnimationToNewCategoryLayout(anim);
        }
    }

    /// <summary>
    /// The checks run in order and stop at the first failure: empty name, no color chosen, no
    /// animation chosen, then a duplicate name reported by the store. Only a successful add reopens
    /// the categories panel, so after an error the form and its entries stay on screen.
    /// </summary>
    public void AddNewCategory()
    {
        if(NewCategoryNameInput.text == string.Empty)
        {
            DialogBoxes.CallErrorBox("Category Name Empty.", "Enter valid category name.");
        }
        else if(_newCategorySelectedColor == Color.white)
        {
            DialogBoxes.CallErrorBox("Category Background Not Selected.", "Select category background from list.");
        }
        else if(_newCategorySelectedAnimations.Count == 0)
        {
            DialogBoxes.CallErrorBox("Animations Not Selected.", "Category need at list one animation. Select animations from list.");
        }
        else
        {
            if(!AddNewCategory(NewCategoryNameInput.text, NewCategoryInfoInput.text, _newCategorySelectedColor, ConvertToCategoryAnimations(_newCategorySelectedAnimations)))
            {
                DialogBoxes.CallErrorBox("Category Name Error!", "Category with this name already exist. Enter another name.");
            }
            else
            {
                OpenCategoriesPanel();   
            }
        }
    }

    public void ClickColorSelect(Color color)
    {
        _newCategorySelectedColor = color;
        ChangeNewCategoryExampleImageColor(color);
    }

    /// <summary>
    /// An animation row calls this when it turns selected, and calls DeleteAnimationFromNewCategory
    /// when it turns off.
    /// </summary>
    public void AddNewCategoryAnimation(Anim anim)
    {
        _newCategorySelectedAnimations.Add(anim);
    }

    public void DeleteAnimationFromNewCategory(Anim anim)
    {
        _newCategorySelectedAnimations.Remove(anim);
    }

    public void NewCategoryNameChange()
    {
        // When the name is empty, the preview shows the input's placeholder text instead.
        if (NewCategoryNameInput.text != string.Empty)
        {
            NewCategoryExampleText.text = NewCategoryNameInput.text;
        }
        else
        {
            NewCategoryExampleText.text = NewCategoryNameInput.placeholder.gameObject.GetComponent<Text>().text;
        }
    }

    private void ChangeNewCategoryExampleImageColor(Color color)
    {
        // A new Material for each call means setting its colors touches no other image.
        Material newMat = new Material(GradientShader);
        NewCategoryExampleImage.material = newMat;


        // All four gradient slots get the chosen color with alpha 1, so the preview shows a flat
        // tint.
        NewCategoryExampleImage.material.SetColor("_Color", RandomizeColor(color, COLOR_DIFF));
        NewCategoryExampleImage.material.SetColor("_Color2", RandomizeColor(color, COLOR_DIFF));
        NewCategoryExampleImage.material.SetColor("_Color3", RandomizeColor(color, COLOR_DIFF));
        NewCategoryExampleImage.material.SetColor("_Color4", RandomizeColor(color, COLOR_DIFF));
    }

    private Color RandomizeColor(Color mainColor, float diff)
    {
        float r = mainColor.r;
        float g = mainColor.g;
        float b = mainColor.b;

        return new Color(r, g, b, 1);
    }
    
    /// <summary>
    /// Only each Anim's Name is kept, unchanged, in the new category's entries.
    /// </summary>
    private List<AnimationCategories.CategoryAnimation> ConvertToCategoryAnimations(List<Anim> animations)
    {
        List<AnimationCategories.CategoryAnimation> catAnimations = new List<AnimationCategories.CategoryAnimation>();
        foreach(Anim anim in animations)
        {
            catAnimations.Add(new AnimationCategories.CategoryAnimation(anim.Name));
        }

        return catAnimations;
    }

    private void ClearNewCategoryPrevInformation()
    {
        //Clear Name
        NewCategoryNameInput.text = string.Empty;
        //Clear Info      
        NewCategoryInfoInput.text = string.Empty;
        //Clear Animations
        DestroyAllClild(NewCategoriesAnimationsLayout.transform);
        //Clear Animations list
        _newCategorySelectedAnimations = new List<Anim>();
        //Clear Color
        _newCategorySelectedColor = Color.white;
    }

    private void CreateNewCategoryColorSelects()
    {
        DestroyAllClild(NewCategoryColorsLayout.transform);

        // Colors are laid out in column blocks. With 30 colors, Count / 10 is 3 and the order is
        // indices 0, 10, 20, 1, 11, 21 and so on up to 29. Only the first 10 × (Count / 10) colors
        // are used, so with 25 colors, indices 20 to 24 are not shown.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < CategiriesColors.Count / 10; j++)
            {
                Color color = CategiriesColors[j * 10 + i];

                GameObject colorSelect = Instantiate(NewCategoryColorSelectPrefab);
                colorSelect.transform.SetParent(NewCategoryColorsLayout.transform);
                colorSelect.transform.localScale = Vector3.one;

                colorSelect.GetComponent<UINewCategoryColorSelectController>().InitializeColorSelect(color, this);
            }
        }
    }

    private List<Anim> GetUnusedAnimations()
    {
        List<string> usedAnimationsName = CategoriesControllerNew.Categories.GetUsedAnimationsNames();
        List<Anim> animations = new List<Anim>();

        List<Anim> allAnims = PacksController.GetAllAnimations();
        
        foreach(Anim anim in allAnims)
        {
            // Spaces are removed from the Anim name before the lookup, so Jump Up is matched
            // against a stored JumpUp.
            if (!usedAnimationsName.Contains(anim.Name.Replace(" ", string.Empty)))
            {
                animations.Add(anim);
            }
        }

        return animations;
    }

    private void AddAnimationToNewCategoryLayout(Anim anim)
    {
        GameObject newAnim = Instantiate(NewCategoryAnimationPrefab);
        newAnim.transform.SetParent(NewCategoriesAnimationsLayout.transform);
        newAnim.transform.localScale = Vector3.one;

        newAnim.GetComponent<UINewCategoryAnimationSelectController>().InitializeAnimationSelect(anim, this);
    }

    public void OpenDisplayCategoryPanel(string categoryName)
    {
        OpenPanel(CategoriesPanels.DisplayCategory);

        SetDisplayCategoryInfo(categoryName);
        DestroyAllClild(DisplayCategoryAnimationsLayout.transform);

        // GetCategoryAnimations returns null for an unknown name, so categoryName has to name a
        // stored category here.
        List<AnimationCategories.CategoryAnimation> animations = CategoriesControllerNew.Categories.GetCategoryAnimations(categoryName);


        foreach (AnimationCategories.CategoryAnimation anim in animations)
        {
            AddAnimationToDisplayCategoryLayout(anim);
        }
    }
    
    private void SetDisplayCategoryInfo(string categoryName)
    {
        DisplayCategoryName.text = categoryName;

        // Listeners bound for a previously shown category are removed first. The delete then runs
        // before OpenCategoriesPanel, so the rebuilt list no longer contains this category.
        DisplayCategoryDeleteCategoryBtn.onClick.RemoveAllListeners();
        DisplayCategoryDeleteCategoryBtn.onClick.AddListener(() => { DeleteCategory(categoryName); });
        DisplayCategoryDeleteCategoryBtn.onClick.AddListener(OpenCategoriesPanel);
    }
    
    private void AddAnimationToDisplayCategoryLayout(AnimationCategories.CategoryAnimation anim)
    {
        GameObject newAnim = Instantiate(DisplayCategoryAnimationPrefab);
        newAnim.transform.SetParent(DisplayCategoryAnimationsLayout.transform);
        newAnim.transform.localScale = Vector3.one;

        newAnim.GetComponent<UIDisplayCategoryAnimation>().InitializeAnimation(anim, this);
    }

    /// <summary>
    /// The panels close only when PlayAnimation reports success; otherwise the view stays open.
    /// </summary>
    public void DisplayCategoryAnimationClick(AnimationCategories.CategoryAnimation anim)
    {
        if(PacksController.PlayAnimation(anim.Name))
        {
            CloseCategories();
        }
    }

    /// <summary>
    /// Works the same as above, for callers that have only the name, such as the tree rows.
    /// </summary>
    public void DisplayCategoryAnimationClick(string animName)
    {
        if(PacksController.PlayAnimation(animName))
        {
            CloseCategories();
        }
    }

    private bool AddNewCategory(string name, string info, Color color, List<AnimationCategories.CategoryAnimation> animations)
    {
        return CategoriesControllerNew.Categories.AddCategory(name, info, color, animations);
    }

    /// <summary>
    /// The store's bool result is ignored, so an unknown name changes nothing.
    /// </summary>
    public void DeleteCategory(string categoryName)
    {
        CategoriesControllerNew.Categories.DeleteCategory(categoryName);
    }

    public void DeleteAnimationFromCategory(string categoryName, string animName)
    {
        CategoriesControllerNew.Categories.DeleteAnimationFromCategory(categoryName, animName);
    }

    public void CloseCategories()
    {
        OpenPanel(CategoriesPanels.None);
    }

    /// <summary>
    /// None hides all three panels; any other value shows that one panel and hides the other two.
    /// </summary>
    private void OpenPanel(CategoriesPanels panel)
    {
        if (panel == CategoriesPanels.Categories)
        {
            CategoriesPanel.SetActive(true);
            NewCategoryPanel.SetActive(false);
            DisplayCategoryPanel.SetActive(false);
        }
        else if (panel == CategoriesPanels.NewCategory)
        {
            NewCategoryPanel.SetActive(true);
            CategoriesPanel.SetActive(false);
            DisplayCategoryPanel.SetActive(false);
        }
        else if (panel == CategoriesPanels.DisplayCategory)
        {
            DisplayCategoryPanel.SetActive(true);
            NewCategoryPanel.SetActive(false);
            CategoriesPanel.SetActive(false);
        }
        else
        {
            DisplayCategoryPanel.SetActive(false);
            NewCategoryPanel.SetActive(false);
            CategoriesPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Children are removed from last to first, and each Destroy takes effect at the end of the
    /// frame.
    /// </summary>
    private static void DestroyAllClild(Transform parent)
    {
        for (int i = parent.childCount-1; i >=0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
}
