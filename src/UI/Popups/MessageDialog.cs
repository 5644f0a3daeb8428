/*
 * Wraps the system message dialog so callers pass a message and title, or an exception, plus
 * commands, and await the command the user picks; the shared command instances let callers compare
 * the result by reference.
 */
using System;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Common.UI.Popups
{
    public class MessageDialog
    {
        public static readonly IUICommand CmdOK = new UICommand("OK");
        public static readonly IUICommand CmdCancel = new UICommand("Cancel");
        public static readonly IUICommand CmdRetry = new UICommand("Retry");
        public static readonly IUICommand CmdContinue = new UICommand("Continue");
        public static readonly IUICommand CmdSkip = new UICommand("Skip");

        public static IAsyncOperation<IUICommand> ShowAsync(string message, string title, params IUICommand[] commands)
        {
            var dialog = new Windows.UI.Popups.MessageDialog(message, title);
            // Commands are added in argument order; with none, the system dialog shows its own
            // close button.
            foreach (var command in commands)
                dialog.Commands.Add(command);

            return dialog.ShowAsync();
        }

        public static IAsyncOperation<IUICommand> ShowAsync(Exception ex, params IUICommand[] commands)
        {

            // The exception's message becomes the body and its type's short name, e.g.
            // IOException, the title.
            var dialog = new Windows.UI.Popups.MessageDialog(ex.Message, ex.GetType().Name);
            foreach (var command in commands)
                dialog.Commands.Add(command);

            return dialog.ShowAsync();
        }
    }
}
