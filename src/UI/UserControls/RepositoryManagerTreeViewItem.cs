using Fork.UI.Controls;

namespace Fork.UI.UserControls
{
	public class RepositoryManagerTreeViewItem : MultiselectionTreeViewItem
	{
		private bool _isInEditMode;

		public RepositoryManagerTreeViewItem(RepositoryManagerTreeViewItem parent)
			: base(parent)
		{
		}

		/// <summary>
		/// True while the row's name is edited in place.
		/// </summary>
		public bool IsInEditMode
		{
			get => _isInEditMode;
			set => Set(ref _isInEditMode, value);
		}
	}
}
