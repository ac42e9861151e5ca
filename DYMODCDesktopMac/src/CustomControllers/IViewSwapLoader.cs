/*
 * Supplies a counted, indexed list of view controllers for ViewSwapController to load.
 */
using System;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	public interface IViewSwapLoader
	{
		nint ItemCount { get; }
		NSViewController ObjectValueForItem(nint index);
	}
}
