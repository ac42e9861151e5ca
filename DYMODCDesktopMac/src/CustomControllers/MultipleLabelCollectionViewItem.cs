/*
 * A collection view cell that lists a group of label infos. It shows the group's headline, detail
 * line, and preview label, plus badges for several infos and for the current one. A roll status
 * indicator appears only while a connected printer reports roll data. Setting either Wrapper or
 * RollStatus redraws every view through UpdateViews.
 */
using System;
using Foundation;
using AppKit;

using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	[Register("MultipleLabelCollectionViewItem")]

	public class MultipleLabelCollectionViewItem : NSCollectionViewItem
	{
		private MultipleLabelInfoWrapper _wrapper;

		private IRollStatus _rollStatus;

		public MultipleLabelInfoWrapper Wrapper { 
			get { return _wrapper; }
			set { 
				_wrapper = value;
				// Views are refreshed on every assignment, so the outlets must be connected and
				// Wrapper set before either property is assigned.
				UpdateViews();
			}
		}

		public IRollStatus RollStatus { 
			get { return _rollStatus; }
			set { 
				_rollStatus = value;
				UpdateViews();
			}
		}

		public MultipleLabelCollectionViewItem (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public MultipleLabelCollectionViewItem (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		private void Initialize ()
		{
		}
		
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Styling is applied here rather than in the constructors because outlets are
			// connected only after the nib wakes.
			_displayNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
			_detailsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
		}

		private void UpdateViews()
		{
		    _displayNameTextField.StringValue = Wrapper.TopLineForListDisplay;
            _detailsTextField.StringValue = Wrapper.DetailsLineForListDisplay;
			_labelViewerControl.Label = Wrapper.Label;
			
			// The stack badge shows only when the wrapper holds more than one label info. The
			// check mark shows only when the wrapper contains the current one.
			_hasMultipleImageView.Hidden = !Wrapper.ContainsMoreThanOneLabelInfo;
			_isSelectedImageView.Hidden = !Wrapper.ContainsCurrent;

			// The indicator shows only for a status that is also an IPrinterConnected reporting
			// Connected true. Any other status, including null, hides the indicator and clears its
			// value, so old roll data does not stay on a reused cell.
			if (RollStatus is IPrinterConnected && (RollStatus as IPrinterConnected).Connected == true && RollStatus != null)
			{
				_rollStatusControl.Hidden = false;
				_rollStatusControl.RollStatus = RollStatus;
			}
			else
			{
				_rollStatusControl.Hidden = true;
				_rollStatusControl.RollStatus = null;
			}
		}

		[Outlet]
		private NSTextField _detailsTextField { get; set; }

		[Outlet]
		private NSTextField _displayNameTextField { get; set; }

		[Outlet]
		private NSImageView _hasMultipleImageView { get; set; }

		[Outlet]
		private NSImageView _isSelectedImageView { get; set; }

		[Outlet]
		private LabelViewerControl _labelViewerControl { get; set; }

		[Outlet]
		private RollStatusControl _rollStatusControl { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_detailsTextField != null)
			{
				_detailsTextField.Dispose();
				_detailsTextField = null;
			}

			if (_displayNameTextField != null)
			{
				_displayNameTextField.Dispose();
				_displayNameTextField = null;
			}

			if (_hasMultipleImageView != null)
			{
				_hasMultipleImageView.Dispose();
				_hasMultipleImageView = null;
			}

			if (_isSelectedImageView != null)
			{
				_isSelectedImageView.Dispose();
				_isSelectedImageView = null;
			}

			if (_labelViewerControl != null)
			{
				_labelViewerControl.Dispose();
				_labelViewerControl = null;
			}

			if (_rollStatusControl != null)
			{
				_rollStatusControl.Dispose();
				_rollStatusControl = null;
			}
		}
	}
}
