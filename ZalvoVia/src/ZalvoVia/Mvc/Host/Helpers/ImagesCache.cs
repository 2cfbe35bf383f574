using System;
using System.Linq;
using TorveNor;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Helpers
{
    /// <summary>
    /// Helper class, used to temporarily cache the images sent to client from Designer.
    /// </summary>
    public class ImagesCache
    {
        /// <summary>
        /// Image types supported at the moment.
        /// </summary>
        public const string THUMBNAIL_IMAGE_PREFIX = "Thumb_";
        /// <summary>
        /// Thumbnails and previews of the same entity are cached under separate keys, for example
        /// "Thumb_42" and "PreviewImg_42".
        /// </summary>
        public const string PREVIEW_IMAGE_PREFIX = "PreviewImg_";

        /// <summary>
        /// Images are kept for two hours.
        /// </summary>
        private static TimeBoundCache<string, byte[]> imagesCache = new TimeBoundCache<string, byte[]>(TimeSpan.FromHours(2), TimeSpan.FromHours(2));


        /// <summary>
        /// Get a value from the shape images cache. If the value does not exist, it is retrieved from the server and stored in the cache.
        /// </summary>
        /// <param name="key">Name of the file.</param>
        /// <returns>Data of the image.</returns>
        public static byte[] GetValue(string key, bool isThumbnail = false)
        {
            // Find the new name of the image in the cache
            string newKey = isThumbnail ? THUMBNAIL_IMAGE_PREFIX + key : PREVIEW_IMAGE_PREFIX + key;

            // A null result from storage is cached as null, so the next call for that key asks
            // storage again.
            if (imagesCache[newKey] == null)
            {
                StoreValue(newKey, (isThumbnail) ? GetThumbnailImage(key) : GetPreviewImage(key));
            }
            return imagesCache[newKey];
        }



        /// <summary>
        /// Store image data in the image cache.
        /// </summary>
        /// <param name="key">Name the of the image.</param>
        /// <param name="data">Data of the image</param>
        /// <returns>True if the given key was stored in the cache.</returns>
        public static bool StoreValue(string key, byte[] data)
        {
            imagesCache[key] = data;
            return true;
        }


        private static byte[] GetThumbnailImage(string entityId)
        {
            return ServiceHolder.ConfigurationStorageService.GetThumbnail(ContextHolder.GetCurrentUserContext(), entityId);
        }



        private static byte[] GetPreviewImage(string entityId)
        {
            return ServiceHolder.ConfigurationStorageService.GetPreviewImage(ContextHolder.GetCurrentUserContext(), entityId);
        }

        /// <summary>
        /// Takes the prefixed key; RemoveImage takes the raw entity id and drops both kinds.
        /// </summary>
        public static void Remove(string key)
        {
            if (imagesCache.AllKeys.Contains(key))
                imagesCache.RemoveCacheItem(key);
        }

        public static void RemoveImage(string key)
        {
            Remove(THUMBNAIL_IMAGE_PREFIX + key);
            Remove(PREVIEW_IMAGE_PREFIX + key);

        }

    }
}
