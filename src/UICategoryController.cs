/*
 * Shows one category as a card. SetCategoryInfo, called right after the card is instantiated,
 * stores the category and its controller, writes the name and gives the card its own material
 * tinted with four slightly varied shades of the category color. A click asks the controller to
 * open that category's view, and pointer enter and exit toggle the Animator's Rise flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICategoryController : MonoBehaviour
{
    [Header("UI Elements")]
    public Image CategoryImage;
    public Text CategoryNameText;

    [Header("Shader")]
    public Shader CategoriesShader;

    private const float COLOR_DIFF = 0.05f;

    private UICategoriesController _uiCategoriesController;
    private AnimationCategories.Category _currentCategory;
    private Animator _anim;

    private void Start()
    {
        _anim = GetComponent<Animator>();
    }

    public void SetCategoryInfo(AnimationCategories.Category category, UICategoriesController uiCategoriesController)
    {
        _uiCategoriesController = uiCategoriesController;
        _currentCategory = category;

        RandomizeMaterialColors(category.Color);

        CategoryNameText.text = category.Name;
    }

    public void CategoryOnClick()
    {
        _uiCategoriesController.OpenDisplayCategoryPanel(_currentCategory.Name);
    }

    public void OnPointerEnter()
    {
        _anim.SetBool("Rise", true);
    }

    public void OnPointerExit()
    {
        _anim.SetBool("Rise", false);
    }

    private void RandomizeMaterialColors(Color mainColor)
    {        
        // Each card gets a new Material, so it keeps its own four shades.
        Material newMat = new Material(CategoriesShader);
        CategoryImage.material = newMat;
        
        Color firstColor = RandomizeColor(mainColor, COLOR_DIFF);
        Color secondColor = RandomizeColor(mainColor, COLOR_DIFF);
        Color thirdColor = RandomizeColor(mainColor, COLOR_DIFF);
        Color forkthColor = RandomizeColor(mainColor, COLOR_DIFF);

        CategoryImage.material.SetColor("_Color", firstColor);
        CategoryImage.material.SetColor("_Color2", secondColor);
        CategoryImage.material.SetColor("_Color3", thirdColor);
        CategoryImage.material.SetColor("_Color4", forkthColor);
    }

    private Color RandomizeColor(Color mainColor, float diff)
    {
        float r = mainColor.r;
        float g = mainColor.g;
        float b = mainColor.b;

        // Each channel moves by up to COLOR_DIFF either way, so a red of 0.5 ends between 0.45 and
        // 0.55. Values are not clamped to the range 0 to 1.
        r += Random.Range(-diff, diff);
        g += Random.Range(-diff, diff);
        b += Random.Range(-diff, diff);

        return new Color(r, g, b, 1);
    }
}
