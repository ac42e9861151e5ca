// Stand-in for CoreGraphics.CGColor of the macOS SDK: a colour's components, nothing is drawn.
namespace CoreGraphics
{
	public partial class CGColor
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new [] { red, green, blue, alpha };
		}

		public nfloat [] Components { get; }

		public nfloat Alpha => Components [3];
	}
}
