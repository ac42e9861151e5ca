// Part of the stand-in for AppKit.NSCollectionViewItem of the macOS SDK: its selected state.
namespace AppKit
{
	public partial class NSCollectionViewItem
	{
		public virtual bool Selected { get; set; }
	}
}
