namespace Scripts.DataLayer.Dialog
{
	/// <summary>
	/// Dialogs defined in Dialogs/Dialog.xml.
	/// </summary>
	public enum DialogType
	{
		EndLevel,
		PotionPopUp,
		FlipAllPopUp,
		BombPopUp,
		KingPopUp,
		Pause,
		Custom,
		Settings,
		LockedLevel,
		Reset,
		Credits,
		OpenedLevel,
		InGameStart,
		LevelStartWorld,
		BuyCoins,
		UnlockTheme,
		LevelFailed,
		ThemeUnlocked,
		StoreBuy
	}

	/// <summary>
	/// Kinds of element inside a dialog.
	/// </summary>
	public enum DialogElement
	{
		Button,
		Image,
		Text
	}

	/// <summary>
	/// Dialog buttons with their own handling.
	/// </summary>
	public enum ButtonType
	{
		None,
		NextLevel,
		LevelFailed,
		Facebook,
		PauseContinue,
		Menu,
		Worlds
	}

	/// <summary>
	/// Dialog texts filled in with level values.
	/// </summary>
	public enum TextType
	{
		None,
		Score,
		Timer,
		Level,
		CardCount,
		GreenBonus,
		YellowBonus,
		GreenTime,
		YellowTime
	}
}
