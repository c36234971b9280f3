/*
 * A plain message dialog: a ForkDialogWindow given its header, message and button captions up
 * front, with no body content.
 */
namespace Fork.UI.Dialogs
{
	public class MessageBoxWindow : ForkDialogWindow
	{
		public MessageBoxWindow(string header, string message, string submitTitle, string cancelTitle, bool showCancelButton)
			: base(showCancelButton)
		{
			DialogTitle = header;
			DialogDescription = message;
			SubmitButtonTitle = submitTitle;
			// cancelTitle may be null, as ErrorWindow passes it with the Cancel button hidden.
			CancelButtonTitle = cancelTitle;
		}
	}
}
