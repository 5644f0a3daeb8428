using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Common.UI.Xaml.Controls
{
    public class Dialog<T> : Page, IDialog<T>
    {
        /// <summary>
        /// Signalled means no show is in progress; ShowAsync resets it on entry and Return, or the
        /// end of the show, sets it, so a second concurrent show is rejected.
        /// </summary>
        ManualResetEvent closing = new ManualResetEvent(true);
        T result;
        Windows.UI.Xaml.Controls.Primitives.Popup popup;
        public event EventHandler DialogShow;
        protected virtual void OnDialogShow(EventArgs e) => DialogShow?.Invoke(this, e);

        /// <summary>
        ///     Show the dialog async
        /// </summary>
        public IAsyncOperation<T> ShowAsync() => AsyncInfo.Run(ShowAsync);
        /// <summary>
        /// Stores the result before setting the event so the awaiting show reads the new value.
        /// </summary>
        protected void Return(T result)
        {
            this.result = result;
            closing.Set();
        }

        /// <summary>
        /// Opens the shared popup, raises DialogShow and waits for Return or cancellation; the
        /// popup is closed in every outcome, including cancellation.
        /// </summary>
        async Task<T> ShowAsync(CancellationToken ct)
        {
            if (closing.WaitOne(0))
            {
                closing.Reset();
                // The popup is built once and sized to the window bounds at first show; later
                // window resizes do not change the page size.
                if (popup == null)
                {
                    popup = new Windows.UI.Xaml.Controls.Primitives.Popup();
                    var size = CoreWindow.GetForCurrentThread().Bounds;
                    Width = size.Width;
                    Height = size.Height;
                    popup.Child = this;
                }
                popup.IsOpen = true;
            }
            else
                throw new Exception("Dialog already shown");

            try
            {
                OnDialogShow(EventArgs.Empty);
                // On cancellation the wait throws and result is never read.
                await closing.WaitOneAsync(ct);

                return result;
            }
            finally
            {
                popup.IsOpen = false;
                // A cancelled show never reaches Return, so the next show is allowed here.
                closing.Set();
            }
        }
    }

    public class Dialog : Dialog<object>
    {
    }
}
