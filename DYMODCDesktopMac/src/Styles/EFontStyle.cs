namespace DYMO.DCDesktop.Mac
{
	/// <summary>
	/// The font styles of the interface (UIFonts). It sits in the app's root namespace so that it is found before the
	/// label engine's EFontStyle, which files name through their usings.
	/// </summary>
	public enum EFontStyle
	{
		FontNormal,
		UIButton,
		Header,
		SubHeading,
		BaseBold,
		DialogButton
	}
}
