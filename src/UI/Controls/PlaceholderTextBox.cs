/*
 * A TextBox subclass that adds no members of its own.
 */
using System.Windows.Controls;

namespace Fork.UI.Controls
{
	public class PlaceholderTextBox : TextBox
	{
	}
}
