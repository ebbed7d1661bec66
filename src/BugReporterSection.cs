/// <summary>
/// Names each caption, placeholder and button of the bug report form.
/// </summary>
public enum BugReporterSection
{
	SendBugReportTitle,
	ReportSubjectCaption,
	EnterSubjectPlaceholder,
	DescribeBugCaption,
	ReportMessagePlaceholder,
	SendDisplayScreenCaption,
	SendCharacteristicsCaption,
	SendBugReportButton
}
