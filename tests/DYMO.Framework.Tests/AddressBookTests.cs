using System;
using System.Threading.Tasks;
using DYMO.AddressBook;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using Xunit;

namespace DYMO.Framework.Tests
{
	/// <summary>The address book in a temporary documents folder (see TestHome).</summary>
	public class AddressBookTests
	{
		[Fact]
		public async Task EditedEntrySavesItsRowAndPublishesTheEdit ()
		{
			var db = AddressBookDB.Instance;
			var entry = new AddressListEntry { ListID = 41, RawData = "Jane Doe\n1 Main St", Fixed = true };
			await db.InsertEntry (entry);
			var edited = new TaskCompletionSource<AddressListEntry> (TaskCreationOptions.RunContinuationsAsynchronously);
			ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService> ().Value
				.GetEvent<AddressListEntryEditedEvent> ().Subscribe (e => edited.TrySetResult (e));

			entry.EditCommand.Execute (null);
			Assert.True (entry.IsEditing);
			entry.RawData = "Jane Doe\n2 Main St";
			entry.DoneEditingCommand.Execute (null);

			Assert.Same (entry, await edited.Task.WaitAsync (TimeSpan.FromSeconds (10)));
			var saved = Assert.Single (await db.FindInList (41, "Jane Doe\n2 Main St"));
			Assert.False (saved.Fixed);
			Assert.Empty (await db.FindInList (41, "Jane Doe\n1 Main St"));
		}

		[Fact]
		public async Task UnchangedEditSavesNothing ()
		{
			var db = AddressBookDB.Instance;
			var entry = new AddressListEntry { ListID = 42, RawData = "Acme\n5 Elm St", Fixed = true };
			await db.InsertEntry (entry);
			var published = false;
			ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService> ().Value
				.GetEvent<AddressListEntryEditedEvent> ().Subscribe (e => published |= e == entry);

			entry.EditCommand.Execute (null);
			entry.DoneEditingCommand.Execute (null);

			Assert.False (entry.IsEditing);
			Assert.False (published);
			Assert.True (Assert.Single (await db.FindInList (42, "Acme\n5 Elm St")).Fixed);
		}
	}
}
