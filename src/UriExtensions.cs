/*
 * Returns a URI's parent folder by resolving a relative reference against it: a path /a/b/ with
 * ".." and a path /a/b with "." both give /a/.
 */
using System;

namespace Common
{
    public static class UriExtensions
    {
        public static Uri MakeParent(this Uri uri)
        {
            var absolutePath = uri.AbsolutePath;
            Uri result;

            var navToken = absolutePath.EndsWith("/") ? ".." : ".";
            if (!Uri.TryCreate(uri, navToken, out result))
            {
                throw new Exception("Unable to create parent uri");
            }

            return result;
        }
    }
}
