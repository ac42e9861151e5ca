// Stand-in for CoreGraphics.CGAffineTransform of the macOS SDK: the 2-D affine matrix and the point transform.
namespace CoreGraphics
{
	public partial struct CGAffineTransform
	{
		public nfloat A, B, C, D, Tx, Ty;

		public CGAffineTransform (nfloat a, nfloat b, nfloat c, nfloat d, nfloat tx, nfloat ty)
		{
			A = a; B = b; C = c; D = d; Tx = tx; Ty = ty;
		}

		public static CGAffineTransform MakeIdentity () => new CGAffineTransform (1, 0, 0, 1, 0, 0);

		public CGPoint TransformPoint (CGPoint point) => new CGPoint (A * point.X + C * point.Y + Tx, B * point.X + D * point.Y + Ty);
	}
}
