using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Fork.Settings.Screen
{
	public static class Theme
	{
		/// <summary>
		/// A blank 16×16 placeholder until the icon's art is added.
		/// </summary>
		public static ImageSource RepositoryIcon { get; } = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
	}
}
