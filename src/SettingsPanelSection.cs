/*
 * Names each control of the settings panel, starting from None at zero; the trailing comments
 * record ordinal values, so inserting a member shifts every later number.
 */
using UnityEngine;

public enum SettingsPanelSection {
	None, //0
	SettingsBarButton,
		LogoTextCaption, //2
		FontStyleCaption, //3
		TextInputPlaceholder, //4
		FontSizeCaption, //5
		ColorCaption, //6
		EditModeButton,
		RestoreSettingsButton,
		RotationCaption, //9
		PositionCaption, //10
		ScaleCaption, //11
		RestoreScaleButton,	
		ChooseAudioCaption, //13
		ClearAudioButton,
		SelectAudioButton,
		ChooseBackgroundCaption,//16
		ClearBackgroundButton, //17
		ImageButton,
		VideoButton,
		VideoPlaneWidthCaption,//20
		VideoPlaneHeightCaption,//21
		VideoPlaneOffsetXCaption,//22
		VideoPlaneOffsetYCaption,//23
		ChooseFTBackgroundCaption,//24
		ClearFTBackgroundButton,//25
		ImageFTButton,//26
		VideoFTButton,//27
		VideoFTPlaneWidthCaption,//28
		VideoFTPlaneHeightCaption,//29
		VideoFTPlaneOffsetXCaption,//30
		VideoFTPlaneOffsetYCaption,//31
		/// <summary>
		/// Numbering continues from the annotated entries: this member is 32, and ClearAllEffect
		/// ends at 46.
		/// </summary>
		ImageFTPlaneWidthCaption,		
		ImageFTPlaneHeightCaption,		
		ImageFTPlaneOffsetXCaption,	
		ImageFTPlaneOffsetYCaption,
		AnimationsSpeedCaption,
		CameraRotationCaption,
		CameraZoomCaption,
		Logo3DEffectCaption,
		Logo3DColorCaption,
		ImageOverlayColorCaption,
		BackgroundColorCaption,
		AnimationRangeCaption,
		DelayBeforeCaption,
		DelayAfterCaption,
		ClearAllEffect
}
