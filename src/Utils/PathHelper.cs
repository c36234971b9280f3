namespace Fork
{
	public static class PathHelper
	{
		/// <summary>
		/// Writes the path with forward slashes, as git writes paths on every system.
		/// </summary>
		public static string NormalizeUnix(string path) => path.Replace('\\', '/');
	}
}
