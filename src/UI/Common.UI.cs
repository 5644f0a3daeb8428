namespace Common.UI
{
    /// <summary>
    /// Specifies the button that was pressed by the user to close a dialog.
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// default(DialogResult) is OK, since it is zero; Cancel and Ignore are 1 and 2.
        /// </summary>
        OK = 0,
        Cancel,
        Ignore
    }

    /// <summary>
    /// A dialog that is shown asynchronously and yields a result when closed.
    /// </summary>
    public interface IDialog<T>
    {
        Windows.Foundation.IAsyncOperation<T> ShowAsync();
    }
}
