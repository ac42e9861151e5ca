// Stand-in for CoreText.CTFont of the macOS SDK: a font's family, size and traits.
using System;

namespace CoreText
{
	[Flags]
	public enum CTFontSymbolicTraits : uint { None = 0, Italic = 1, Bold = 2 }

	public partial class CTFont
	{
		public CTFont (string name, nfloat size) : this (name, size, CTFontSymbolicTraits.None) { }

		CTFont (string name, nfloat size, CTFontSymbolicTraits traits)
		{
			FamilyName = name;
			Size = size;
			SymbolicTraits = traits;
		}

		public string FamilyName { get; }
		public nfloat Size { get; }
		public CTFontSymbolicTraits SymbolicTraits { get; }

		public CTFont WithSymbolicTraits (nfloat size, CTFontSymbolicTraits symTraitValue, CTFontSymbolicTraits symTraitMask) =>
			new CTFont (FamilyName, size, (SymbolicTraits & ~symTraitMask) | (symTraitValue & symTraitMask));
	}
}
