/*
 * A view controller that holds a list of child controllers and embeds exactly one of them,
 * CurrentViewController, filling its own view. The list comes from AddViewController or from an
 * IViewSwapDelegate, which refills it in the delegate's order. Changing the current controller
 * detaches the old one, adjusts a shared scroll-height constraint, embeds the new one, and asks
 * the command manager to requery. PropertyGetterSetter exposes CurrentViewController for binding,
 * passing the delegate along, so a view model can drive which view is shown.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;

using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;

using DYMO.CrossPlatform.Common.Helpers;
using Foundation;

using DYMO.Application.Mac.ViewControllers;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	[Register("ViewSwapController")]
	public class ViewSwapController : NSViewController
	{
		private IViewSwapDelegate _viewSwapDelegate;
		protected NSViewController _current;
        private NSLayoutConstraint _scrollContentViewHeightConst;

        private List<NSViewController> _viewControllers;

        public ViewSwapController (IntPtr handle) : base (handle)
		{
            Initialize();
        }

		[Export("initWithCoder:")]
		public ViewSwapController (NSCoder coder) : base (coder)
		{
            Initialize();
        }

		public ViewSwapController () : base("ViewSwapController", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		public IViewSwapDelegate ViewSwapDelegate { 
			get { return _viewSwapDelegate; }
			set { 
				// Replacing the delegate drops every registered controller and hides the one
				// shown. It then registers the delegate's controllers in its index order; a null
				// delegate leaves the list empty.
				_viewSwapDelegate = value;

                this.ViewControllers.Clear();
				CurrentViewController = null;
				if (_viewSwapDelegate != null)
				{
					for (int i = 0; i < ViewSwapDelegate.ItemCount; i++)
					{
                        AddViewController(ViewSwapDelegate.ObjectValueForItem(i));
					}
				}
			}
		}

		public int AddViewController(NSViewController controller)
		{
            ViewControllers.Add(controller);
            // The returned value is the new controller's position, for example 2 after two earlier
            // additions.
            var index = ViewControllers.Count - 1;
            return index;

		}

		public int AddViewController(string storyboardName, string storyboardID)
		{
			var storyboard = NSStoryboard.FromName(storyboardName, null);

			// The storyboard scene must be an NSViewController, or the cast throws.
			var controller = (NSViewController)storyboard.InstantiateControllerWithIdentifier(storyboardID);
			return AddViewController(controller);
		}

		public NSViewController CurrentViewController { 
			get { return _current; }
			set { 
				// The old controller is detached only when a different one is chosen. Reassigning
				// the same controller skips the hide and goes straight to embedding.
				if (CurrentViewController != null && value != CurrentViewController)
					HideController(CurrentViewController);

				_current = value;
                SetScrollBarHeight();
                ShowController();

				// Command state is invalidated after every switch so bound commands re-evaluate
				// for the new view.
				DYMOCommandManager.Instance.InvalidateRequerySuggested();
			}
		}

		public IPropertyGetterSetter<BasePropertyNotify> PropertyGetterSetter {
			get 
			{
				// A new binding object is built on each read. The delegate travels with it, and
				// the delegate's converters map between controllers and view models.
				var prop = new ReflectionProperty<BasePropertyNotify>(this, "CurrentViewController", this.ViewSwapDelegate);
				return prop;
			}
		}

		public NSLayoutConstraint ScrollContentViewHeightConst {
			get { return _scrollContentViewHeightConst; }
			set { 
                // A new constraint is stored only when none is stored yet or its Constant differs.
                // For example, with a stored Constant of 300, a new constraint with 300 is
                // ignored.
                if (_scrollContentViewHeightConst == null || _scrollContentViewHeightConst.Constant != value.Constant)
                {
					_scrollContentViewHeightConst = value;
				}
			}
		}

		protected List<NSViewController> ViewControllers
		{
			get 
			{
				if (_viewControllers == null)
				{
					_viewControllers = new List<NSViewController>();
				}
				return _viewControllers;
			}
		}

		private void ShowController()
		{
			ShowController(CurrentViewController);
		}

        private void ShowController(NSViewController controller)
        {
            if (controller == null)
            {
                return;
            }

			AddChildViewController(controller);

			View.AddSubview(controller.View);

			// The child fills this view's bounds and resizes with it through its autoresizing
			// mask.
			controller.View.Frame = View.Bounds;
            controller.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
        }

		private void HideController(NSViewController controller)
		{
			controller.View.RemoveFromSuperview();
			controller.RemoveFromParentViewController();
		}

		private void SetScrollBarHeight()
		{
			var baseVC = CurrentViewController as BaseViewController;
			if (ScrollContentViewHeightConst != null && baseVC != null) {
                // On its first visit, a BaseViewController child receives the shared constraint
                // and the height is left as is. On later visits, the constraint's Constant is set
                // to the child's ViewHeight.
                if (baseVC.ScrollHeightConst == null)
                {  
                    baseVC.ScrollHeightConst = ScrollContentViewHeightConst;
                    return;
                }
				ScrollContentViewHeightConst.Constant = baseVC.ViewHeight ; 
			}
        }
			
	}
}
