using System.Windows.Media;

namespace Fork.UI.UserControls
{
	public static class RepositoryColorsUserControl
	{
		/// <summary>
		/// The brush that marks a repository with its colour; null when it has none.
		/// </summary>
		public static SolidColorBrush GetBrush(string color)
			=> string.IsNullOrEmpty(color) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
	}
}
