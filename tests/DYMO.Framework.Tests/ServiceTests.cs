using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Application.AllPlatforms.Helpers;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Interfaces;
using DYMO.Application.Mac;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Shared.Helpers;
using DYMO.Application.Shared.Helpers.Outlook;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace DYMO.Framework.Tests
{
	public class ServiceLocatorTests
	{
		[Fact]
		public void ResolvesTheExportedClassesOf005 ()
		{
			var locator = ServiceLocator.Instance;

			Assert.Same (locator.CreateTypeFromInterface<IScreenResolutionFactory> (), locator.CreateTypeFromInterface<IScreenResolutionFactory> ());
			Assert.IsType<ScreenResolutionFactory> (locator.CreateServiceFromInterface<IScreenResolutionFactory> ().Value);

			var cursor = locator.CreateTypeFromInterface<IWaitCursor> ();
			Assert.IsType<WaitCursor> (cursor);
			Assert.NotSame (cursor, locator.CreateTypeFromInterface<IWaitCursor> ());

			Assert.IsType<AddressFixer> (locator.CreateTypeFromInterface<IAddressFixer> ());
		}

		[Fact]
		public void OverrideExportWinsOverTheDefault ()
		{
			Assert.IsType<MacThreadHelper> (ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper> ());
			Assert.IsType<MacRegioneHelper> (ServiceLocator.Instance.CreateTypeFromInterface<IRegionHelper> ());
		}

		[Fact]
		public void CreateManyGivesBothContactsHelpers ()
		{
			var helpers = ServiceLocator.Instance.CreateMany<IContactsHelper> ().Select (h => h.Value).ToList ();

			Assert.Equal (2, helpers.Count);
			Assert.Contains (helpers, h => h is GoogleContactsHelper && h.ContactProvider == EContactProvider.Google);
			Assert.Contains (helpers, h => h is OutlookContactsHelper && h.ContactProvider == EContactProvider.Outlook);
		}

		interface INotExported { }

		[Fact]
		public void MissingExportFailsWhenTheValueIsRead ()
		{
			var lazy = ServiceLocator.Instance.CreateServiceFromInterface<INotExported> ();
			Assert.Throws<InvalidOperationException> (() => lazy.Value);
		}
	}

	public class EventServiceTests
	{
		class CopiesEvent : DYMOEvent<int> { }

		[Fact]
		public void SubscribersGetPublishedPayloadsByFilter ()
		{
			var service = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService> ().Value;
			Assert.Same (service, ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService> ().Value);
			var all = new List<int> ();
			var printOnly = new List<int> ();
			service.GetEvent<CopiesEvent> ().Subscribe (all.Add);
			service.GetEvent<CopiesEvent> ().Subscribe (printOnly.Add, EDYMOEventType.MainThread, "print");
			service.GetEvent<CopiesEvent> ().Subscribe (n => throw new InvalidOperationException ("subscriber fails"));

			service.GetEvent<CopiesEvent> ().Publish (1);
			service.GetEvent<CopiesEvent> ().Publish (2, this, "print");
			service.GetEvent<CopiesEvent> ().Publish (3, this, "preview");

			Assert.Equal (new [] { 1, 2, 3 }, all);
			Assert.Equal (new [] { 1, 2 }, printOnly);
		}
	}
}
