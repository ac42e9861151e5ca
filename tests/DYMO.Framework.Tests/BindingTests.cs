using System.Windows.Input;
using AppKit;
using DYMO.Application.Mac.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using Xunit;

namespace DYMO.Framework.Tests
{
	public class BindingTests
	{
		class Copies : BasePropertyNotify
		{
			int _count;
			public int Count { get => _count; set { _count = value; OnPropertyChanged (); } }
		}

		class PrintViewModel : BasePropertyNotify
		{
			Copies _copies = new Copies ();
			public Copies Copies { get => _copies; set { _copies = value; OnPropertyChanged (); } }
		}

		static ValueConverter<string> IntToText () => new ValueConverter<string> {
			PropertyGetConverter = value => (string)CustomConverters.ConvertIntToString ((int)value),
			PropertySetConverter = text => CustomConverters.ConvertFormattedStringToInt (text)
		};

		[Fact]
		public void TextFieldFollowsDottedPathBothWaysThroughConverter ()
		{
			var vm = new PrintViewModel ();
			vm.Copies.Count = 3;
			var field = new NSTextField ();

			using var binding = Binding<string>.Create ().FromSource (vm, "Copies.Count").ToDestination (field, "StringValue")
				.WithConverter (IntToText ()).OnDestinationEvent (field, "Changed").Bind ();
			Assert.Equal ("3", field.StringValue);

			vm.Copies.Count = 12;
			Assert.Equal ("12", field.StringValue);

			var old = vm.Copies;
			vm.Copies = new Copies { Count = 7 };
			Assert.Equal ("7", field.StringValue);
			old.Count = 99;
			Assert.Equal ("7", field.StringValue);

			field.TypeText ("1,250");
			Assert.Equal (1250, vm.Copies.Count);
		}

		[Fact]
		public void OneWayAndDisposedBindingsLeaveTheSourceAlone ()
		{
			var vm = new PrintViewModel ();
			var field = new NSTextField ();
			var binding = Binding<string>.Create ().FromSource (vm, "Copies.Count").ToDestination (field, "StringValue")
				.WithConverter (IntToText ()).OnDestinationEvent (field, "Changed").OneWay ().Bind ();

			field.TypeText ("5");
			Assert.Equal (0, vm.Copies.Count);

			binding.Dispose ();
			vm.Copies.Count = 8;
			Assert.Equal ("5", field.StringValue);
		}

		[Fact]
		public void MemberLambdasNameBothSides ()
		{
			var vm = new PrintViewModel ();
			vm.Copies.Count = 2;
			var field = new NSTextField ();

			Binding<bool>.Create ().FromSource (vm).Member (m => m.Copies.Count).ToDestination ().Member (field, f => f.Hidden)
				.WithConverter (new ValueConverter<bool> { PropertyGetConverter = v => (int)v == 0 }).Bind ();
			Assert.False (field.Hidden);
			vm.Copies.Count = 0;
			Assert.True (field.Hidden);
		}

		static int LoggedNullReferences () => System.IO.File.Exists (CrossPlatform.Common.DYMOLog.LogFile)
			? System.Text.RegularExpressions.Regex.Matches (System.IO.File.ReadAllText (CrossPlatform.Common.DYMOLog.LogFile), "NullReferenceException").Count : 0;

		[Fact]
		public void FailingUpdateIsLoggedUnlessQuietAndTheBindingGoesOn ()
		{
			var vm = new PrintViewModel { Copies = null };
			var field = new NSTextField ();
			var logged = LoggedNullReferences ();

			Binding<bool>.Create ().FromSource (vm, "Copies").ToDestination (field, "Hidden").WithConverter (new InverseBoolConverter ()).Quiet ().Bind ();
			Assert.False (field.Hidden);
			Assert.Equal (logged, LoggedNullReferences ());

			Binding<string>.Create ().FromSource (vm, "Copies.Count").ToDestination (field, "StringValue").WithConverter (IntToText ()).Bind ();
			Assert.Equal (logged + 1, LoggedNullReferences ());
			vm.Copies = new Copies { Count = 4 };
			Assert.Equal ("4", field.StringValue);
		}

		class CountingCommand : ICommand
		{
			public bool Allowed = true;
			public object LastParameter;
			public int Runs;
			public event System.EventHandler CanExecuteChanged;
			public bool CanExecute (object parameter) => Allowed;
			public void Execute (object parameter) { Runs++; LastParameter = parameter; }
			public void Changed () => CanExecuteChanged?.Invoke (this, System.EventArgs.Empty);
		}

		[Fact]
		public void ButtonRunsItsCommandWithParameterWhileTheCommandAllowsIt ()
		{
			var button = new NSButton ();
			var command = new CountingCommand ();
			using var binding = CommandBinding.Create ().WhenButtonPressed (button).Execute (command).WithParameter ("copies").Bind ();

			button.PerformClick (null);
			Assert.Equal (1, command.Runs);
			Assert.Equal ("copies", command.LastParameter);

			command.Allowed = false;
			command.Changed ();
			Assert.False (button.Enabled);
			button.PerformClick (null);
			Assert.Equal (1, command.Runs);
		}

		[Fact]
		public void DelegateCommandFollowsTheCommandManager ()
		{
			var allowed = false;
			var command = new DelegateCommand<int> (n => { }, n => allowed && n > 0);
			var changes = 0;
			command.CanExecuteChanged += (s, e) => changes++;

			allowed = true;
			CrossPlatform.Common.Helpers.DYMOCommandManager.Instance.InvalidateRequerySuggested ();
			Assert.True (changes > 0);
			Assert.True (command.CanExecute (2));
			Assert.False (command.CanExecute (null));
		}
	}
}
