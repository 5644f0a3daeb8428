/*
 * Produces file-type icons as bitmaps and keeps one cache per fixed size. GetAsync returns a
 * stored task for the extension or starts a new one. The task takes a Windows thumbnail either of
 * the temporary folder, for the directory marker, or of a temporary dummy file with that
 * extension, which is then deleted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.UI.Xaml.Media.Imaging;

namespace Common.Storage
{
    public class IconCache
    {
        /// <summary>
        /// This is special case of empty string - directory has empty extension
        /// </summary>
        public const string Directory = "\\";

        public static readonly IconCache Sz32 = new IconCache(32);
        public static readonly IconCache Sz48 = new IconCache(48);
        public static readonly IconCache Sz64 = new IconCache(64);

        private uint requestedSize;
        /// <summary>
        /// Holds tasks rather than bitmaps, so a request that arrives while the first is still
        /// running awaits the same work and the thumbnail is fetched once per extension.
        /// </summary>
        private Dictionary<string, Task<BitmapImage>> cache = new Dictionary<string, Task<BitmapImage>>();

        public IconCache(int requestedSize)
        {
            this.requestedSize = (uint)requestedSize;
        }

        public Task<BitmapImage> GetAsync(string extension)
        {
            Task<BitmapImage> task;
            if (!cache.TryGetValue(extension, out task))
                cache.Add(extension, task = GetInternalAsync(extension));
            return task;
        }

        private async Task<BitmapImage> GetInternalAsync(string extension)
        {
            if (extension == Directory)
            {
                // The folder thumbnail is taken without the requested size, so each size cache
                // gets the default directory icon.
                var thumb = await ApplicationData.Current.TemporaryFolder.GetThumbnailAsync(ThumbnailMode.SingleItem);
                var image = new BitmapImage();
                image.SetSource(thumb);
                return image;
            }
            else
            {
                // The extension follows a dot, so "txt" gives dummy.txt; OpenIfExists reuses a
                // file left with that name instead of failing.
                var tmp = await ApplicationData.Current.TemporaryFolder.CreateFileAsync("dummy." + extension, CreationCollisionOption.OpenIfExists);
                try
                {
                    var thumb = await tmp.GetThumbnailAsync(ThumbnailMode.SingleItem, requestedSize, ThumbnailOptions.ResizeThumbnail);
                    var image = new BitmapImage();
                    image.SetSource(thumb);
                    return image;
                }
                finally
                {
                    // Runs in finally, so the dummy file is removed whether or not thumbnail
                    // retrieval throws.
                    tmp.DeleteAsync();
                }
            }
        }
    }
}
