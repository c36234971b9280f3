/*
 * A bindable tree row: Title, IsSelected and IsExpanded raise PropertyChanged. A row built with a
 * parent links both ways, setting Parent and adding itself to the parent's Children. Derived rows
 * override the expand and collapse hooks, IsFocusable and the drag-and-drop members. By default
 * these do nothing and refuse every drop. Dragged rows are packed into a DataObject under
 * DragItemsFormat.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Fork.UI.Controls
{
	/// <summary>
	/// A row of a tree in which several rows can be selected, dragged and dropped onto others.
	/// The row adds itself to its parent's children.
	/// </summary>
	public class MultiselectionTreeViewItem : INotifyPropertyChanged
	{
		/// <summary>
		/// The data format name under which GetDataObject stores the array of dragged rows.
		/// </summary>
		public const string DragItemsFormat = "Fork.MultiselectionTreeViewItems";

		private string _title;
		private bool _isSelected;
		private bool _isExpanded;

		public event PropertyChangedEventHandler PropertyChanged;

		public MultiselectionTreeViewItem Parent { get; }
		public ObservableCollection<MultiselectionTreeViewItem> Children { get; } = new ObservableCollection<MultiselectionTreeViewItem>();

		public MultiselectionTreeViewItem(MultiselectionTreeViewItem parent)
		{
			Parent = parent;
			// A null parent makes a top-level row that is added to no collection.
			parent?.Children.Add(this);
		}

		public string Title
		{
			get => _title;
			set => Set(ref _title, value);
		}

		public bool IsSelected
		{
			get => _isSelected;
			set => Set(ref _isSelected, value);
		}

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				// An unchanged value returns early, so the hooks run only on a real change, and
				// they run before PropertyChanged reports it.
				if (_isExpanded == value) return;
				_isExpanded = value;
				if (value)
					OnExpanding();
				else
					OnCollapsing();
				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		/// <summary>
		/// False for rows that cannot be selected.
		/// </summary>
		public virtual bool IsFocusable => true;

		protected virtual void OnExpanding()
		{
		}

		protected virtual void OnCollapsing()
		{
		}

		public virtual void StartDrag(DependencyObject dragSource, MultiselectionTreeViewItem[] nodes)
		{
		}

		public virtual DragDropEffects GetDropEffect(DragEventArgs e, int index) => DragDropEffects.None;

		public virtual void Drop(DragEventArgs e, int index)
		{
		}

		protected DataObject GetDataObject(MultiselectionTreeViewItem[] nodes) => new DataObject(DragItemsFormat, nodes);

		public void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		/// <summary>
		/// Unlike IsExpanded, Set raises PropertyChanged even when the value is unchanged. The
		/// property name comes from the calling property through CallerMemberName.
		/// </summary>
		protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			field = value;
			RaisePropertyChanged(propertyName);
		}
	}
}
