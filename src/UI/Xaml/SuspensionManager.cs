using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml.Controls;

namespace Common.UI.Xaml
{
    /// <summary>
    /// Keeps the navigation state of registered frames in the local folder, so an app that the
    /// system terminated comes back on the pages it showed.
    /// </summary>
    internal static class SuspensionManager
    {
        static Dictionary<string, Frame> frames = new Dictionary<string, Frame>();

        public static void RegisterFrame(Frame frame, string key)
        {
            frames[key] = frame;
        }

        /// <summary>
        /// One file per frame, named after its key, so a restore finds each frame's own state.
        /// </summary>
        public static async Task SaveAsync()
        {
            foreach (var entry in frames)
            {
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync(entry.Key, CreationCollisionOption.ReplaceExisting);
                await FileIO.WriteTextAsync(file, entry.Value.GetNavigationState());
            }
        }

        /// <summary>
        /// Throws FileNotFoundException when a frame has no saved state; the caller treats that as
        /// nothing to restore.
        /// </summary>
        public static async Task RestoreAsync()
        {
            foreach (var entry in frames)
            {
                var file = await ApplicationData.Current.LocalFolder.GetFileAsync(entry.Key);
                entry.Value.SetNavigationState(await FileIO.ReadTextAsync(file));
            }
        }
    }
}
