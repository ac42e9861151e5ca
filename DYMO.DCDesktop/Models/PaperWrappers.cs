using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.Wrappers
{
	/// <summary>The group of the paper picker an entry is listed in.</summary>
	public enum ELabelGroupType
	{
		Detected,
		RecentlyUsed,
		AllLabels,
		TubesAndRibbons
	}

	/// <summary>
	/// One entry of the paper picker: papers of one size and kind that differ in their colours (designs) or material.
	/// The chosen design, material and orientation decide the paper shown (DisplayedLabelInfo).
	/// </summary>
	public class MultipleLabelInfoWrapper : BasePropertyNotify
	{
		readonly List<ILabelInfo<IPaperInfo>> _labelInfos;
		ColorSchemeWrapper _design;
		MaterialWrapper _material;
		bool _isLandscape = true;

		public MultipleLabelInfoWrapper(IEnumerable<ILabelInfo<IPaperInfo>> labelInfos, bool containsCurrent, ELabelGroupType groupType)
		{
			_labelInfos = labelInfos.ToList();
			ContainsCurrent = containsCurrent;
			GroupType = groupType;
			Designs = _labelInfos.GroupBy(l => (l.BackgroundColor, l.ForegroundColor)).Select(g => new ColorSchemeWrapper(g.First())).ToList();
			Materials = new List<MaterialWrapper>();
			_design = Designs[0];
		}

		public ILabelInfo<IPaperInfo> DisplayedLabelInfo => Design.LabelInfo;

		public bool ContainsMoreThanOneLabelInfo => _labelInfos.Count > 1;

		public ELabelGroupType GroupType { get; }

		/// <summary>True where one of its papers is that of the current label.</summary>
		public bool ContainsCurrent { get; }

		public IList<ColorSchemeWrapper> Designs { get; }

		public ColorSchemeWrapper Design
		{
			get { return _design; }
			set { _design = value; OnPropertyChanged(); }
		}

		/// <summary>The materials its papers come in; the catalog tells none.</summary>
		public IList<MaterialWrapper> Materials { get; }

		public MaterialWrapper Material
		{
			get { return _material; }
			set { _material = value; SyncMaterials(); }
		}

		/// <summary>Marks the chosen material as selected.</summary>
		public void SyncMaterials()
		{
			foreach (var material in Materials)
				material.Selected = material == _material;
		}

		public bool IsLandscape
		{
			get { return _isLandscape; }
			set { _isLandscape = value; OnPropertyChanged(); }
		}

		public bool IsPortrait
		{
			get { return !_isLandscape; }
			set { IsLandscape = !value; }
		}

		/// <summary>An empty label of the paper shown, in the chosen orientation, for its preview.</summary>
		public ILabel<ILayoutManager> Label
		{
			get
			{
				var label = LabelDesignRegionViewModel.CreateLabel(DisplayedLabelInfo);
				label.Orientation = IsLandscape ? ELabelOrientation.Landscape : ELabelOrientation.Portrait;
				return label;
			}
		}

		public string TopLineForListDisplay => DisplayedLabelInfo.DisplayName;

		public string DetailsLineForListDisplay => DisplayedLabelInfo.SKU;

		public string DetailsLineForDetailDisplay => DisplayedLabelInfo.SKU + " " + DisplayedLabelInfo.LongName;
	}

	/// <summary>
	/// A colour design of a paper.
	/// </summary>
	public class ColorSchemeWrapper
	{
		public ColorSchemeWrapper(ILabelInfo<IPaperInfo> labelInfo)
		{
			LabelInfo = labelInfo;
		}

		public ILabelInfo<IPaperInfo> LabelInfo { get; }

		public DYMOColor BackgroundColor => LabelInfo.BackgroundColor;

		public DYMOColor ForegroundColor => LabelInfo.ForegroundColor;

		/// <summary>A background picture of the design; null for a plain colour.</summary>
		public string BackgroundImage => null;
	}

	/// <summary>
	/// A material a paper comes in.
	/// </summary>
	public class MaterialWrapper
	{
		public MaterialWrapper(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public bool Selected { get; set; }

		/// <summary>False where the chosen design does not come in this material.</summary>
		public bool Valid { get; set; } = true;
	}

	/// <summary>
	/// A paper the user marked as favourite.
	/// </summary>
	public class FavoriteLabelInfoWrapper
	{
		public FavoriteLabelInfoWrapper(ILabelInfo<IPaperInfo> labelInfo)
		{
			LabelInfo = labelInfo;
		}

		public ILabelInfo<IPaperInfo> LabelInfo { get; }
	}
}

namespace DYMO.DCDesktop
{
	/// <summary>
	/// Reads label files.
	/// </summary>
	public class LabelHelper
	{
		/// <summary>The label in that file; null where it cannot be read.</summary>
		public ILabel<ILayoutManager> OpenLabel(string path)
		{
			try
			{
				return DYMOLabel.Load(path);
			}
			catch (System.Exception e) when (e is System.IO.IOException || e is System.FormatException || e is System.Xml.XmlException || e is System.UnauthorizedAccessException)
			{
				CrossPlatform.Common.DYMOLog.Error(e);
				return null;
			}
		}
	}
}

namespace DYMO.DCDesktop.Misc
{
	/// <summary>
	/// A printer's user guide, with the help pages in the user's language.
	/// </summary>
	public class PrinterUserGuideWrapper
	{
		public PrinterUserGuideWrapper(string title, string url)
		{
			Title = title;
			Url = url;
		}

		public string Title { get; }

		public string Url { get; }

		/// <summary>The address with the UI language's two-letter code in place of {0}; with pdf, ".pdf" in place of the
		/// page's extension, and suffix put before it.</summary>
		public static string GetLangSpecificURL(string url, bool pdf, string suffix)
		{
			var address = string.Format(url, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
			if (!pdf && string.IsNullOrEmpty(suffix))
				return address;
			var extension = System.IO.Path.GetExtension(address);
			return address.Substring(0, address.Length - extension.Length) + suffix + (pdf ? ".pdf" : extension);
		}
	}
}
