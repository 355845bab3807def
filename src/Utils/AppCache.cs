using System;
using System.Web;

namespace Utils {
    /// <summary>
    /// Static helpers over the ASP.NET cache of the current request's application. Every method
    /// reads HttpContext.Current, so they need a live request context.
    /// </summary>
    public class AppCache
    {
        private static readonly object _locker = new object();

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="key">Key</param>
        /// <returns>The value associated with the specified key.</returns>
        public static T Get<T>(string key, TimeSpan cacheTime, Func<T> acquire)
        {
            try {
                // Outside a request HttpContext.Current is null, which throws here. The catch
                // below then returns acquire() on every call without caching anything.
                var data = HttpContext.Current.Cache[key];
                if (data == null) {
                    // A single lock is shared by all keys, so while one acquire runs, a miss on
                    // any other key waits for it.
                    lock (_locker) {
                        // The key is read again under the lock, so callers that waited behind the
                        // first one get its cached value instead of running acquire again.
                        data = HttpContext.Current.Cache[key];
                        if (data == null) {
                            var result = acquire();
                            // Set ignores null, so a null result is never cached and acquire runs
                            // again on the next call.
                            Set(key, result, cacheTime);
                            return result;
                        }
                    }
                }
                // Throws InvalidCastException if another caller stored a different type under the
                // same key.
                return (T)data;
            }
            catch (NullReferenceException) when (HttpContext.Current == null) {
                return acquire();
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="key">Key</param>
        /// <returns>The value associated with the specified key.</returns>
        public static T GetWithAbsoluteExpiration<T>(string key, TimeSpan cacheTime, Func<T> acquire)
        {
            try {
                var data = HttpContext.Current.Cache[key];
                if (data == null) {
                    lock (_locker) {
                        data = HttpContext.Current.Cache[key];
                        if (data == null) {
                            var result = acquire();
                            SetWithAbsoluteExpiration(key, result, cacheTime);
                            return result;
                        }
                    }
                }
                return (T)data;
            }
            catch (NullReferenceException) when (HttpContext.Current == null) {
                return acquire();
            }
        }

        /// <summary>
        /// Adds the specified key and object to the cache.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="data">Data</param>
        /// <param name="cacheTime">Cache time</param>
        public static void Set(string key, object data, TimeSpan cacheTime) {
            // Cache.Insert rejects a null value, so null data is dropped here instead.
            if (data == null)
                return;

            HttpContext context = HttpContext.Current;
            var existing = HttpContext.Current.Cache[key];
            if (existing != null) context.Cache.Remove(key);
            // Sliding expiry: DateTime.MaxValue means no absolute limit, and every read pushes
            // expiry forward by cacheTime.
            context.Cache.Insert(key,
                                 data,
                                 null,
                                 DateTime.MaxValue,
                                 cacheTime,
                                 System.Web.Caching.CacheItemPriority.Normal,
                                 null);
        }

        /// <summary>
        /// Adds the specified key and object to the cache.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="data">Data</param>
        /// <param name="cacheTime">Cache time</param>
        public static void SetWithAbsoluteExpiration(string key, object data, TimeSpan cacheTime) {
            if (data == null)
                return;

            HttpContext context = HttpContext.Current;
            var existing = HttpContext.Current.Cache[key];
            if (existing != null) context.Cache.Remove(key);
            // Absolute expiry with no sliding part. A 10-minute cacheTime removes the entry 10
            // minutes after insertion, however often it is read.
            context.Cache.Insert(key,
                                 data,
                                 null,
                                 DateTime.UtcNow + cacheTime,
                                 TimeSpan.Zero,
                                 System.Web.Caching.CacheItemPriority.Normal,
                                 null);
        }

        /// <summary>
        /// Removes the value with the specified key from the cache
        /// </summary>
        /// <param name="key">key</param>
        public static void Clear(string key) {
            HttpContext context = HttpContext.Current;
            var existing = HttpContext.Current.Cache[key];
            if (existing != null) context.Cache.Remove(key);
        }
        /// <summary>
        /// Removes every entry whose key string makes getKey return true.
        /// </summary>
        public static void ClearItems(Func<string, bool> getKey)
        {
            HttpContext context = HttpContext.Current;
            foreach (System.Collections.DictionaryEntry item in context.Cache) {
                if(getKey(item.Key.ToString())) Clear(item.Key.ToString());
            }
        }
    }

}
