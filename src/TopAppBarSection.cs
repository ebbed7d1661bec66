/// <summary>
/// Names the search placeholder, tooltips and buttons of the top app bar, with None first at zero.
/// </summary>
public enum TopAppBarSection 
{
	None,
	TagSerachPlaceholder,
	SaveProjectTooltip,
	SaveProjectAsTooltip,
	OpenProjectTooltip,
	SettingsTooltip,
	ToggleNotificationsTooltip,
	TrainingTooltip,
	LoginTooltip,
	RecordVideoTooltip,
	PlayTooltip,
	PauseTooltip,
	StopTooltip,
	SnapshotTooltip,
	OpenImageButton,
	ChooseLogoImageTooltip,
	ImportFromYouzingTooltip,
	TextLogoTooltip,
	EditLogoTooptip,
	ImageLogoTiiltip
}
