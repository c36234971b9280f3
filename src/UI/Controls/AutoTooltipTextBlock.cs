using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Fork.UI.Controls
{
	/// <summary>
	/// A one-line text cut with an ellipsis, whose tooltip holds the whole text.
	/// </summary>
	public class AutoTooltipTextBlock : TextBlock
	{
		public AutoTooltipTextBlock()
		{
			TextTrimming = TextTrimming.CharacterEllipsis;
			SetBinding(ToolTipProperty, new Binding(nameof(Text)) { RelativeSource = RelativeSource.Self });
		}
	}
}
