/*
 * Names the captions and buttons of the tags panel and its add-tag dialog.
 */
using UnityEngine;

public enum TagsPanelSection {
	TagsCaption,
	CurrentTagsCaption,
	PossibleTagsCaption,
	AddNewTagButton,
	EnterTagNameCaption,
	ExampleTagCaption,
	OkButton,
	CancelButton
}
