/// <summary>
/// Names the captions and buttons for listing, creating and deleting animation categories in the
/// categories panel.
/// </summary>
public enum CategoriesPanelSection
{
	AnimationsCategoriesCaption,
	CategoriesCaption,
	CreateNewCategoryButton,					
	CloseButton,
	CreateNewCategoryCaption,
	CategoryNameCaption,
	ShortDescriptionCaption,
	ChooseBackgroundColorCaption,
	ChooseBundlesCaption,
	CreateCategory,
	DeleteCategoryButton,				
	ReturnButton
}
