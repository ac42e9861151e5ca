using System;
using System.Collections.Generic;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using Foundation;

namespace DYMO.Application.Mac.ViewControllers
{
	/// <summary>
	/// The base of the app's view controllers. When the view has loaded, SetControlProperties styles the controls
	/// and InitializeBindings binds them; the bindings are kept in Bindings until ClearBindings.
	/// </summary>
	public abstract class BaseViewController : NSViewController
	{
		private IDYMOEventService _eventService;
		private float _viewHeight;

		#region Constructors

		public BaseViewController(string name, NSBundle bundle) : base(name, bundle)
		{
		}

		// Called when created from unmanaged code
		public BaseViewController(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BaseViewController(NSCoder coder) : base(coder)
		{
		}

		#endregion

		protected ICollection<IDisposable> Bindings { get; } = new List<IDisposable>();

		protected IDYMOEventService EventService => _eventService ?? (_eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value);

		/// <summary>True once the view has been shown.</summary>
		public bool IsAlreadyAppeared { get; private set; }

		/// <summary>
		/// The height the view needs; a view swap controller that scrolls its pages sizes its scroll content by it.
		/// </summary>
		public float ViewHeight
		{
			get { return _viewHeight; }
			set
			{
				_viewHeight = value;
				if (ScrollHeightConst != null)
					ScrollHeightConst.Constant = value;
			}
		}

		/// <summary>The height constraint of the scroll content that shows this view.</summary>
		public NSLayoutConstraint ScrollHeightConst { get; set; }

		#region Lifecycle management

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			SetControlProperties();
			InitializeBindings();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			IsAlreadyAppeared = true;
		}

		#endregion

		#region Private and protected functions

		protected virtual void SetControlProperties()
		{
		}

		protected virtual void InitializeBindings()
		{
		}

		protected void ClearBindings()
		{
			foreach (var binding in Bindings)
				binding.Dispose();
			Bindings.Clear();
		}

		/// <summary>
		/// A new controller of the scene with that identifier in that storyboard.
		/// </summary>
		protected NSViewController GetVC(string storyboardName, string storyboardID)
		{
			return (NSViewController)NSStoryboard.FromName(storyboardName, null).InstantiateControllerWithIdentifier(storyboardID);
		}

		#endregion
	}
}
