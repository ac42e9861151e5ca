// Stand-in for System.NMath of the macOS SDK: math on nfloat values.
namespace System
{
	public static partial class NMath
	{
		public static nfloat Max (nfloat x, nfloat y) => x > y ? x : y;

		public static nfloat Min (nfloat x, nfloat y) => x < y ? x : y;
	}
}
