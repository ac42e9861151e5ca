using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Misc;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// The user's settings, read from and written to Library/Preferences/DYMOConnect.settings.json in the user's
	/// folder. A missing or unreadable file gives the defaults. Each change is told by PropertyChanged (a null name
	/// after the factory settings are restored).
	/// </summary>
	[DYMOServiceExport(typeof(IDesktopPreferenceService))]
	public class DesktopPreferenceService : IDesktopPreferenceService
	{
		const int MaxRecent = 10;

		/// <summary>What the settings file holds.</summary>
		public class Settings
		{
			public string Language { get; set; }

			public EMeasurementType? MeasurementType { get; set; }

			public List<string> RecentLabels { get; set; } = new List<string>();

			public List<string> RecentDataFiles { get; set; } = new List<string>();

			public List<string> FavoriteLabels { get; set; } = new List<string>();

			public List<string> RecentPapers { get; set; } = new List<string>();

			public List<string> BothRollPrinters { get; set; } = new List<string>();

			public int? NumCopies { get; set; }

			public bool? Mirror { get; set; }

			public bool? Collate { get; set; }

			public EDesktopPrintQuality? PrintQuality { get; set; }

			public bool? ShowRulers { get; set; }

			public bool? ShowGuides { get; set; }

			public bool? LayoutLocked { get; set; }

			public float? ScreenDPI { get; set; }

			public bool? AnalyticsEnabled { get; set; }

			public List<string> HiddenHelpTips { get; set; } = new List<string>();
		}

		Settings _settings;
		Version _assemblyVersion;

		public DesktopPreferenceService()
		{
			_settings = Read() ?? new Settings();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public static string SettingsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Preferences", "DYMOConnect.settings.json");

		/// <summary>Where none was chosen: the system's language (or its base language) if the app offers it, else
		/// English, the app's own.</summary>
		public string Language
		{
			get { return _settings.Language ?? new[] { CultureInfo.CurrentUICulture.Name, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName }.FirstOrDefault(n => GetLanguages().Any(c => c.Name == n)) ?? "en"; }
			set { _settings.Language = value; Write(); }
		}

		/// <summary>The region's units where none were chosen.</summary>
		public EMeasurementType CurrentMeasurementType
		{
			get { return _settings.MeasurementType ?? (RegionInfo.CurrentRegion.IsMetric ? EMeasurementType.Metric : EMeasurementType.Imperial); }
			set { _settings.MeasurementType = value; Write(); }
		}

		public List<CultureInfo> GetLanguages() => ServiceLocator.Instance.CreateTypeFromInterface<ILanguageHelper>().GetLanguages();

		public void SetAssemblyVersion(Version version)
		{
			_assemblyVersion = version;
		}

		public IEnumerable<FavoriteLabelWrapper> RecentlyOpenedLabels => _settings.RecentLabels.Select(p => new FavoriteLabelWrapper(p) { IsFavorite = _settings.FavoriteLabels.Contains(p) }).ToList();

		public IEnumerable<FavoriteLabelWrapper> FavoriteLabels => _settings.FavoriteLabels.Select(p => new FavoriteLabelWrapper(p) { IsFavorite = true }).ToList();

		public void SetFavoriteLabel(string path, bool isFavorite)
		{
			_settings.FavoriteLabels.Remove(path);
			if (isFavorite)
				_settings.FavoriteLabels.Insert(0, path);
			Write();
		}

		public IEnumerable<string> RecentPapers => _settings.RecentPapers.ToList();

		public void AddRecentPaper(string name)
		{
			_settings.RecentPapers.Remove(name);
			_settings.RecentPapers.Insert(0, name);
			if (_settings.RecentPapers.Count > MaxRecent)
				_settings.RecentPapers.RemoveRange(MaxRecent, _settings.RecentPapers.Count - MaxRecent);
			Write();
		}

		public void AddRecentlyOpenedLabel(string path)
		{
			_settings.RecentLabels.Remove(path);
			_settings.RecentLabels.Insert(0, path);
			if (_settings.RecentLabels.Count > MaxRecent)
				_settings.RecentLabels.RemoveRange(MaxRecent, _settings.RecentLabels.Count - MaxRecent);
			Write();
		}

		public IEnumerable<DataFileWrapper> RecentlyOpenedDataFiles => _settings.RecentDataFiles.Select(p => new DataFileWrapper(p, File.Exists(p) ? File.GetLastWriteTime(p).ToString("g") : string.Empty)).ToList();

		public void AddRecentlyOpenedDataFile(string path)
		{
			_settings.RecentDataFiles.Remove(path);
			_settings.RecentDataFiles.Insert(0, path);
			if (_settings.RecentDataFiles.Count > MaxRecent)
				_settings.RecentDataFiles.RemoveRange(MaxRecent, _settings.RecentDataFiles.Count - MaxRecent);
			Write();
		}

		public IList<string> BothRollPrinters => _settings.BothRollPrinters;

		public DYMO.LabelAPI.Interfaces.IPrinter CurrentPrinter { get; set; }

		public int NumCopies
		{
			get { return _settings.NumCopies ?? 1; }
			set { _settings.NumCopies = value; Write(); }
		}

		public bool Mirror
		{
			get { return _settings.Mirror ?? false; }
			set { _settings.Mirror = value; Write(); }
		}

		public bool Collate
		{
			get { return _settings.Collate ?? false; }
			set { _settings.Collate = value; Write(); }
		}

		public EDesktopPrintQuality PrintQuality
		{
			get { return _settings.PrintQuality ?? EDesktopPrintQuality.GRAYSCALE; }
			set { _settings.PrintQuality = value; Write(); }
		}

		public bool ShowRulers
		{
			get { return _settings.ShowRulers ?? true; }
			set { _settings.ShowRulers = value; Write(); }
		}

		public bool ShowGuides
		{
			get { return _settings.ShowGuides ?? true; }
			set { _settings.ShowGuides = value; Write(); }
		}

		public bool LayoutLocked
		{
			get { return _settings.LayoutLocked ?? false; }
			set { _settings.LayoutLocked = value; Write(); }
		}

		/// <summary>The screen's where none was chosen.</summary>
		public float ScreenDPI
		{
			get { return _settings.ScreenDPI ?? ServiceLocator.Instance.CreateTypeFromInterface<DYMO.Common.Interfaces.IScreenDPIHelper>().GetScreenDPI(); }
			set { _settings.ScreenDPI = value; Write(); }
		}

		/// <summary>Off where the user never chose.</summary>
		public bool AnalyticsEnabled
		{
			get { return _settings.AnalyticsEnabled ?? false; }
			set { _settings.AnalyticsEnabled = value; Write(); }
		}

		public IEnumerable<string> HiddenHelpTips => _settings.HiddenHelpTips;

		public void HideHelpTip(string name)
		{
			_settings.HiddenHelpTips.Add(name);
			Write();
		}

		/// <summary>Puts back the defaults of every setting; the lists of recent files, favourites and recent papers stay.</summary>
		public void RestoreFactorySettings()
		{
			_settings = new Settings { RecentLabels = _settings.RecentLabels, RecentDataFiles = _settings.RecentDataFiles, FavoriteLabels = _settings.FavoriteLabels, RecentPapers = _settings.RecentPapers, BothRollPrinters = _settings.BothRollPrinters };
			Write(null);
		}

		static Settings Read()
		{
			try
			{
				return File.Exists(SettingsFile) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(SettingsFile)) : null;
			}
			catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
			{
				DYMOLog.Error(e);
				return null;
			}
		}

		void Write([CallerMemberName] string changed = null)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
				File.WriteAllText(SettingsFile, JsonSerializer.Serialize(_settings));
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				DYMOLog.Error(e);
			}
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changed));
		}
	}
}
