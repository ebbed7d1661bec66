/// <summary>
/// Names the captions and buttons of the logo editing panel.
/// </summary>
public enum EditLogoPanelSection
{
	AdjustToleranceCaption,
	SelectGlobalyCaption,
	SaveAndCloseButton,
	RestoreButton,
	CloseButton
}
