namespace Rhythm.DefineSpace
{
	/// <summary>
	/// GameInfo.g_iLanguage and ProcAppBase.langMode use the same values: 0 Korean, 1 English.
	/// </summary>
	public enum eLanguage
	{
		LANGUAGE_KOR = 0,
		LANGUAGE_ENG = 1,
	}

	/// <summary>
	/// Indexes of Option.m_OptionSound, one preview clip for each volume slider.
	/// </summary>
	public enum eOptionSoundCategory
	{
		OPTION_MUSIC = 0,
		OPTION_SFX = 1,
		OPTION_VOICE = 2,
	}
}
