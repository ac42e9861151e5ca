using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// Undo by snapshots: a transaction keeps the current label's XML from its start, and its commit makes that one
	/// undo step if the label changed. Undo and redo put the label of a step in place of the current one. While no
	/// transaction is open, one is: changes made after a step ends (a pane edit after align) are a step of their own.
	/// </summary>
	[DYMOServiceExport(typeof(IUndoService))]
	public class UndoService : IUndoService
	{
		readonly Stack<string> _undo = new Stack<string>();
		readonly Stack<string> _redo = new Stack<string>();
		Transaction _open;
		bool _restoring;

		public UndoService()
		{
			_open = new Transaction(this, CurrentXml);
			LabelService.CurrentLabelChanged += (s, e) =>
			{
				_open = new Transaction(this, CurrentXml);
				// Another label (new, opened) starts a new history.
				if (_restoring)
					return;
				_undo.Clear();
				_redo.Clear();
			};
		}

		ILabelService LabelService => ServiceLocator.Instance.CreateTypeFromInterface<ILabelService>();

		string CurrentXml => (LabelService.CurrentLabel as DYMOLabel)?.ToXml();

		public bool CanUndo => _undo.Count > 0 || (_open != null && _open.State == ETransactionState.Open && _open.Changed);

		public bool CanRedo => _redo.Count > 0;

		public ITransaction CreateTransaction(bool closeOthers)
		{
			if (closeOthers && _open != null && _open.State == ETransactionState.Open)
				_open.Commit();
			return _open = new Transaction(this, CurrentXml);
		}

		/// <summary>A transaction still open is committed first, so its changes are the step undone.</summary>
		public void Undo()
		{
			if (_open != null && _open.State == ETransactionState.Open)
				_open.Commit();
			Step(_undo, _redo);
		}

		public void Redo() => Step(_redo, _undo);

		void Step(Stack<string> from, Stack<string> to)
		{
			if (from.Count == 0)
				return;
			to.Push(CurrentXml);
			Restore(from.Pop());
		}

		void Restore(string xml)
		{
			_restoring = true;
			try
			{
				LabelService.CurrentLabel = DYMOLabel.FromXml(xml);
			}
			finally
			{
				_restoring = false;
			}
		}

		/// <summary>Disposing one still open rolls it back.</summary>
		class Transaction : ITransaction, System.IDisposable
		{
			readonly UndoService _owner;
			readonly string _before;

			public Transaction(UndoService owner, string before)
			{
				_owner = owner;
				_before = before;
			}

			public ETransactionState State { get; private set; }

			public bool Changed => _before != null && _before != _owner.CurrentXml;

			public void Commit()
			{
				if (State != ETransactionState.Open)
					return;
				State = ETransactionState.Committed;
				if (_before != null && _before != _owner.CurrentXml)
				{
					_owner._undo.Push(_before);
					_owner._redo.Clear();
				}
				if (_owner._open == this)
					_owner._open = new Transaction(_owner, _owner.CurrentXml);
			}

			public void Rollback()
			{
				if (State != ETransactionState.Open)
					return;
				State = ETransactionState.RolledBack;
				if (_before != null && _before != _owner.CurrentXml)
					_owner.Restore(_before);
				if (_owner._open == this)
					_owner._open = new Transaction(_owner, _owner.CurrentXml);
			}

			public void Dispose() => Rollback();
		}
	}
}
