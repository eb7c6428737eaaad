/// <summary>
/// Names the confirm, back, value-change, countdown, music-fade and crowd-cheer sounds the frontend
/// can request.
/// </summary>
public enum FrontendSoundType
{
	Confirm,
	Back,
	ChangeValueUp,
	ChangeValueDown,
	Countdown321,
	CountdownGo,
	FadeMusicDown,
	ConfirmFinal,
	CheerFadeIn,
	CheerFadeOut,
	CheerOneShot
}
