/*
 * Drives a two-level picker in which a list of label applications fills a second list of
 * templates. Choosing an application sets it on the view model, gives the templates view that
 * application's items as its data source and selects the first template. Choosing a template
 * stores it as the view model's CurrentTemplate. Preview events send a label to
 * PreviewLabelCommand, and a double-clicked label runs CommitCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Models;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.Application.Mac.Styles;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers
{
	/// <summary>
	/// Event carrying a label; every instance of this controller subscribes to it when constructed
	/// and passes the label on to preview.
	/// </summary>
	public class PreviewLabelEvent : DYMOEvent<ILabel<ILayoutManager>>{}
	
	public partial class TemplateSelectionViewController : BaseVMNoNewViewController<TemplateSelectionViewModel>
	{
		#region Fields

		private IEnumerableCollection<LabelApplicationItem> _labelApplications;
 
		#endregion

		#region Properties

		public IEnumerableCollection<LabelApplicationItem> LabelApplications 
		{
			get
			{
				return _labelApplications;
			}
			// Replacing the data source may lose the selection, so the selection indexes are saved
			// and then restored. Both handlers then run so the view model and the templates list
			// follow the restored selection.
			set
			{
				_labelApplications = value;

				var indexes = _labelApplicationsCollectionView.SelectionIndexes;

				_labelApplicationsCollectionView.DataSource = new LabelApplicationCollectionViewSource (
					this._labelApplications);

				_labelApplicationsCollectionView.SelectionIndexes = indexes;

				CollDelegate_SelectionChanged (null, null);
				TemplatesDelegate_SelectionChanged(null, null);
			}
		}
		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public TemplateSelectionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TemplateSelectionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public TemplateSelectionViewController () : base ("TemplateSelectionView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
			// Subscribes on every construction path, because all three constructors call
			// Initialize.
			EventService.GetEvent<PreviewLabelEvent>().Subscribe(OnPreviewLabel);
		}	

		#endregion

		#region Override BaseVMNoNewViewController

		protected override void SetControlProperties()
		{
			SetStrings();
			SetStyles();
		}

		protected override void InitializeBindings()
		{
			InitBindings();
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// UpdateSelectAppTextField reads ViewModel.SelectedLabelApplication.Name, so a selected
		/// application must already exist when this runs.
		/// </summary>
		private void SetStrings()
		{
			this._templatesTitleTextField.StringValue = SelectTemplateLoc.TemplateTitle;
			UpdateSelectAppTextField();	
		}

		private void SetStyles()
		{
			_labelApplicationsBox.FillColor = UIColors.UIDetailColor;
			_templatesTitleTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);
			_selectedApplicationTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);

			_labelApplicationsCollectionView.WantsLayer = true;
			_labelApplicationsCollectionView.Layer.BackgroundColor = UIColors.UIDetailColor.CGColor;
		}

		void OnPreviewLabel (ILabel<ILayoutManager> label)
		{
			ViewModel.PreviewLabelCommand.Execute(label);
		}	

		private void InitBindings()
		{
			Bindings.Add (Binding<IEnumerableCollection<LabelApplicationItem>>.Create ()
				.FromSource (ViewModel, "LabelApplications")
				.ToDestination (this, "LabelApplications")
				.OneWay ()
				.Bind ());

			// create the collection view data source
			var dataSource = new LabelApplicationCollectionViewSource (ViewModel.LabelApplications);
			// The first data source is built straight from the view model, independently of the
			// one-way binding above.
			this._labelApplicationsCollectionView.DataSource = dataSource;

			// setup collection view delegate
			var collDelegate = new CollectionViewChangedDelegate ();
			collDelegate.SelectionChanged += CollDelegate_SelectionChanged;
			this._labelApplicationsCollectionView.Delegate = collDelegate;

			// register the nib for item instaces
			this._labelApplicationsCollectionView.RegisterNib (new NSNib ("LabelApplicationCollectionViewItem",
				NSBundle.MainBundle), "labelApplicationItem");

			// set flow layout properties
			var layoutQuickTab = this._templatesCollectionView.CollectionViewLayout as CollectionViewLeftFlowLayout;
			// The templates view's layout is expected to be a CollectionViewLeftFlowLayout; for
			// any other layout the as-cast yields null.
			layoutQuickTab.SectionInset = new NSEdgeInsets (0, 0, 0, 0);
			// Each template tile is 220 by 150 points, with at least 20 points between tiles.
			layoutQuickTab.ItemSize = new CGSize (220, 150);
			layoutQuickTab.MinimumInteritemSpacing = 20;

			// register the nib for item instaces
			this._templatesCollectionView.RegisterNib (new NSNib ("LabelCollectionViewItem", NSBundle.MainBundle),
				"labelItem");

			// setup collection view delegate
			var quickTabsDelegate = new CollectionViewChangedDelegate ();
			quickTabsDelegate.SelectionChanged += TemplatesDelegate_SelectionChanged;
			this._templatesCollectionView.Delegate = quickTabsDelegate;

			// set the default selection of the collection view			
			_labelApplicationsCollectionView.SelectionIndexes = new NSIndexSet (0);
			// The handler is called directly so the view model receives the first application,
			// which also fills and selects the templates list.
			CollDelegate_SelectionChanged (null, null);			

			_templatesCollectionView.SelectionIndexes = new NSIndexSet (0);
			TemplatesDelegate_SelectionChanged (null, null);

			// Double-clicked labels are handled through an event service resolved from the service
			// locator, not through the collection view delegate.
			IDYMOEventService eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
			eventService.GetEvent<LabelDoubleClickedEvent>().Subscribe(OnLabelDoubleClicked);
		}

		/// <summary>
		/// Only the first selected index path counts. With no selection, or when the item at that
		/// index is not a LabelApplicationCollectionViewItem, nothing changes and the previous
		/// templates stay on screen.
		/// </summary>
		void CollDelegate_SelectionChanged (object sender, EventArgs e)
		{
			// retrieve the selection
			var selection = _labelApplicationsCollectionView.SelectionIndexPaths;

			if (selection.Count == 0) {
				return;
			}

			var firstIndex = selection.First () as NSIndexPath;
			var item = _labelApplicationsCollectionView.ItemAtIndex (firstIndex.Item) as LabelApplicationCollectionViewItem;
			if (item == null) {
				return;
			}

			ViewModel.SelectedLabelApplication = item.LabelApplicationItem;

			// If the application's Items are not a sequence of labels, the as-cast yields null and
			// the templates data source receives null Items.
			var source = ViewModel.SelectedLabelApplication.Items as IEnumerable<ILabel<ILayoutManager>>;

			var labelDataSource = new LabelCollectionViewDataSource {
				Items = source
			};

			_templatesCollectionView.DataSource = labelDataSource;
			// Each change of application resets the template selection to the first template of
			// the new list.
			_templatesCollectionView.SelectionIndexes = new NSIndexSet (0);
			TemplatesDelegate_SelectionChanged (null, null);

			UpdateSelectAppTextField();
		}

		/// <summary>
		/// The template is cleared to null when nothing is selected or the item is not a
		/// LabelCollectionViewItem. Requerying afterwards lets commands recheck whether they can
		/// run for the new template.
		/// </summary>
		void TemplatesDelegate_SelectionChanged (object sender, EventArgs e)
		{
			var selection = _templatesCollectionView.SelectionIndexPaths;

			ILabel<ILayoutManager> label = null;

			if (selection.Count > 0) {
				var firstIndex = selection.First () as NSIndexPath;
				var item = _templatesCollectionView.ItemAtIndex (firstIndex.Item) as LabelCollectionViewItem;
				label = item?.Label;
			}

			ViewModel.CurrentTemplate = label;
			DYMOCommandManager.Instance.InvalidateRequerySuggested();
		}

		private void UpdateSelectAppTextField()
		{
			// For a localized title "Templates" and an application named "Shipping", the text
			// reads "Templates > Shipping".
			_selectedApplicationTextField.StringValue = string.Format("{0} > {1}", SelectTemplateLoc.TemplateTitle, ViewModel.SelectedLabelApplication.Name);
		}

		/// <summary>
		/// The label sent with the event is ignored; CommitCommand runs on whatever template the
		/// view model currently holds.
		/// </summary>
		void OnLabelDoubleClicked(ILabel<ILayoutManager> obj)
		{
			ViewModel.CommitCommand.Execute(null);
		}

		#endregion
	}
}
