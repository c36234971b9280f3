using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Fork.UI.Controls
{
	/// <summary>
	/// Read-only text that the user can select and copy.
	/// </summary>
	public class SelectableTextBlock : TextBox
	{
		public SelectableTextBlock()
		{
			IsReadOnly = true;
			BorderThickness = new Thickness(0);
			Background = Brushes.Transparent;
		}
	}
}
