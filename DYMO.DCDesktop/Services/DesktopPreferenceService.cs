using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// The user's settings, read from and written to Library/Preferences/DYMOConnect.settings.json in the user's
	/// folder. A missing or unreadable file gives the defaults.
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

			public List<string> BothRollPrinters { get; set; } = new List<string>();
		}

		readonly Settings _settings;
		Version _assemblyVersion;

		public DesktopPreferenceService()
		{
			_settings = Read() ?? new Settings();
		}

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

		public IEnumerable<FavoriteLabelWrapper> RecentlyOpenedLabels => _settings.RecentLabels.Select(p => new FavoriteLabelWrapper(p)).ToList();

		public void AddRecentlyOpenedLabel(string path)
		{
			_settings.RecentLabels.Remove(path);
			_settings.RecentLabels.Insert(0, path);
			if (_settings.RecentLabels.Count > MaxRecent)
				_settings.RecentLabels.RemoveRange(MaxRecent, _settings.RecentLabels.Count - MaxRecent);
			Write();
		}

		public IEnumerable<DataFileWrapper> RecentlyOpenedDataFiles => _settings.RecentDataFiles.Select(p => new DataFileWrapper(p, File.Exists(p) ? File.GetLastWriteTime(p).ToString("g") : string.Empty)).ToList();

		public IList<string> BothRollPrinters => _settings.BothRollPrinters;

		public DYMO.LabelAPI.Interfaces.IPrinter CurrentPrinter { get; set; }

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

		void Write()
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
		}
	}
}
