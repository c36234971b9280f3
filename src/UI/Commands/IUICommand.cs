using System.Windows.Input;

namespace Fork.UI.Commands
{
	/// <summary>
	/// A command offered to the user under its title, with its keyboard shortcuts if any.
	/// </summary>
	public interface IUICommand
	{
		string Title { get; }
		KeyGesture Shortcut { get; }
		KeyGesture SecondaryShortcut { get; }
	}

	/// <summary>
	/// Marks the program's own commands.
	/// </summary>
	public interface IForkCommand
	{
	}
}
