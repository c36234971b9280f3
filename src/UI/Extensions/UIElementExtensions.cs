/*
 * Shorthands that hide an element so it takes no layout space, or show it again.
 */
using System.Windows;

namespace Fork.UI.Extensions
{
	public static class UIElementExtensions
	{
		public static void Collapse(this UIElement element) => element.Visibility = Visibility.Collapsed;

		public static void Show(this UIElement element) => element.Visibility = Visibility.Visible;
	}
}
