/*
 * A fixed-width dialog whose layout is built in code. The title and description are docked at the
 * top, and a footer at the bottom holds the buttons, a progress bar and the status text. The
 * derived window's own content fills the rest. Derived classes decide through IsSubmitAllowed and
 * OnSubmit what Submit does. Long work shows progress through SetStatus and ends with Close, which
 * stores a GitCommandResult for the caller to read.
 */
using System.Windows;
using System.Windows.Controls;
using Fork.Git;

namespace Fork.UI.Dialogs
{
	public enum ForkDialogStatus
	{
		None,
		InProgress
	}

	/// <summary>
	/// A dialog with a title, a description, the derived window's content, a status line and
	/// Submit and Cancel buttons.
	/// </summary>
	public class ForkDialogWindow : Window
	{
		private readonly TextBlock _title = new TextBlock { FontSize = 16, FontWeight = FontWeights.Bold };
		private readonly TextBlock _description = new TextBlock { Margin = new Thickness(0, 4, 0, 12), TextWrapping = TextWrapping.Wrap };
		private readonly ContentControl _body = new ContentControl();
		private readonly ProgressBar _progress = new ProgressBar { Width = 60, Height = 4, IsIndeterminate = true, Visibility = Visibility.Collapsed };
		private readonly TextBlock _status = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
		private readonly Button _submit = new Button { IsDefault = true, MinWidth = 80, Content = "OK" };
		private readonly Button _cancel = new Button { IsCancel = true, MinWidth = 80, Content = "Cancel", Margin = new Thickness(8, 0, 0, 0) };
		private readonly DockPanel _layout = new DockPanel { Margin = new Thickness(16) };

		public GitCommandResult GitResult { get; private set; }

		public string DialogTitle
		{
			get => _title.Text;
			// Sets both the window caption and the heading text.
			set => Title = _title.Text = value;
		}

		public string DialogDescription
		{
			get => _description.Text;
			set => _description.Text = value;
		}

		public string SubmitButtonTitle
		{
			get => (string)_submit.Content;
			set => _submit.Content = value;
		}

		protected string CancelButtonTitle
		{
			get => (string)_cancel.Content;
			set => _cancel.Content = value;
		}

		public ForkDialogWindow(bool showCancelButton)
		{
			Width = 480;
			SizeToContent = SizeToContent.Height;
			ResizeMode = ResizeMode.NoResize;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			// Application.Current can be null, and then the dialog has no owner.
			Owner = Application.Current?.MainWindow;

			_cancel.Visibility = showCancelButton ? Visibility.Visible : Visibility.Collapsed;
			_submit.Click += (sender, e) =>
			{
				// The click handler checks IsSubmitAllowed again, because the button's IsEnabled
				// changes only when UpdateSubmitButton is called.
				if (IsSubmitAllowed)
					OnSubmit();
			};

			var buttons = new StackPanel { Orientation = Orientation.Horizontal, Children = { _submit, _cancel } };
			var footer = new DockPanel { Margin = new Thickness(0, 16, 0, 0), Children = { buttons, _progress, _status } };
			// In the footer the buttons dock right and the progress bar left. _status, added last,
			// fills the space between them.
			DockPanel.SetDock(buttons, Dock.Right);
			DockPanel.SetDock(_progress, Dock.Left);
			_layout.Children.Add(_title);
			_layout.Children.Add(_description);
			_layout.Children.Add(footer);
			// _body is added last so that, as the DockPanel's last child, it fills the space left
			// between the top and bottom parts.
			_layout.Children.Add(_body);
			DockPanel.SetDock(_title, Dock.Top);
			DockPanel.SetDock(_description, Dock.Top);
			DockPanel.SetDock(footer, Dock.Bottom);
			Content = _layout;
		}

		protected virtual bool IsSubmitAllowed => true;

		protected virtual void OnSubmit()
		{
			DialogResult = true;
		}

		/// <summary>
		/// A derived window's own content is shown between the description and the status line.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);
			// Setting Content to _layout below re-enters this method, and this check ends that
			// second call.
			if (newContent == _layout)
				return;

			// Content set by a derived window is moved into _body, so the layout stays the
			// window's content.
			Content = _layout;
			_body.Content = newContent;
		}

		public void UpdateSubmitButton()
		{
			_submit.IsEnabled = IsSubmitAllowed;
		}

		public void DisableEditableControls()
		{
			_body.IsEnabled = false;
			_submit.IsEnabled = false;
		}

		public void SetStatus(ForkDialogStatus status, string text)
		{
			_status.Text = text;
			_progress.Visibility = status == ForkDialogStatus.InProgress ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Closes the dialog as confirmed, with result as its GitResult.
		/// </summary>
		public void Close(GitCommandResult result)
		{
			GitResult = result;
			// A dialog not shown yet closes as soon as it is; one the user closed stays closed.
			if (IsVisible)
				DialogResult = true;
			else if (!IsLoaded)
				Loaded += (sender, e) => DialogResult = true;
		}
	}
}
