/*
 * A one-screen tool that zips a log folder to a zip file on the Desktop. The first button press
 * writes the archive, showing save progress, then shows its path and turns the button into Close.
 * A second press closes the window.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using Ionic.Zip;

namespace MacSupportTool
{
	public partial class ViewController : NSViewController
	{
		bool _isComplete;
		string _logPath;

		public ViewController (IntPtr handle) : base (handle)
		{
			// The folder that ViewWillAppear checks before enabling the button and that
			// GatherAndZipLogs archives.
			_logPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), "Library", "DYMOConnect");
		}

		public override void ViewWillAppear ()
		{
			_descriptionTextField.StringValue = Resources.SupportLoc.Description;
			_button.Title = Resources.SupportLoc.Start;

			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.FromCalibratedRgb (255, 255, 255).CGColor; 

			View.Window.Center ();
			// If the log folder is missing, the button stays disabled, so no archive is attempted.
			_button.Enabled = Directory.Exists (_logPath);
		}

		public override Foundation.NSObject RepresentedObject {
			get {
				return base.RepresentedObject;
			}
			set {
				base.RepresentedObject = value;
			}
		}

		string GatherAndZipLogs ()
		{
			var zipPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Desktop), "dymosupport.zip");
			// FileMode.Create overwrites any archive left by an earlier run.
			using (var stream = new FileStream (zipPath, FileMode.Create)) {
				using (var zip = new ZipFile ()) {
					zip.AddDirectory (_logPath);
					_progressBar.MinValue = 0;
					zip.SaveProgress += ZipFile_SaveProgress;
					zip.Save (stream);
					return zipPath;
				}
			}
		}

		void ZipFile_SaveProgress (object sender, SaveProgressEventArgs e)
		{
			// The total is only known once saving starts, so each event sets the maximum again.
			_progressBar.MaxValue = e.TotalBytesToTransfer;
			_progressBar.DoubleValue = e.BytesTransferred;
		}

		partial void onButtonPress (NSObject sender)
		{
			// Set only after a zip completes; closing the last window then quits the app.
			if (_isComplete) {
				View.Window.Close ();
				return;
			}
			_button.Enabled = false;
			var path = GatherAndZipLogs ();
			_pathTextField.StringValue = path;
			_pathTextField.Hidden = false;
			_button.Title = Resources.SupportLoc.Close;
			_button.Enabled = true;
			_isComplete = true;
		}
	}
}
