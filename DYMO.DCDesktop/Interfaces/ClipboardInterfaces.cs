using System.Collections.Generic;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Interfaces
{
	/// <summary>What the clipboard holds that a label can take.</summary>
	public enum EClipboardContentType
	{
		None,
		LabelObject,
		Image
	}

	/// <summary>
	/// The clipboard of the platform: label objects copied (as label XML) and images.
	/// </summary>
	public interface IDesktopClipboardService
	{
		object GetClipboardContent();

		/// <summary>The image on the clipboard as base64 PNG; null if there is none.</summary>
		string GetClipboardContentAsBase64Image(string filePath = "");

		/// <summary>The label objects on the clipboard; null if there are none.</summary>
		IEnumerable<ILabelObject> GetClipboardContentAsLabelObjects();

		EClipboardContentType GetClipboardContentType();

		void SetClipboardLabelObjects(IEnumerable<ILabelObject> labelObjects);
	}
}

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// Base of a platform's clipboard service.
	/// </summary>
	public abstract class ClipboardService
	{
	}
}
