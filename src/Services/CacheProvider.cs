/*
 * Wraps an in-memory cache created and owned by each instance: Get returns the stored value, or
 * the type's default when the key is absent or expired; Set stores a value until an absolute time.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace VALSANEX.CheckIn.Services
{
    public class CacheProvider
	{
		private readonly IMemoryCache Cache;

		public CacheProvider()
		{
			Cache = new MemoryCache(new MemoryCacheOptions());
		}

		public T Get<T>(string key)
		{
			return Cache.TryGetValue(key, out T value) ? value : default(T);
		}

		public void Set<T>(string key, T value, DateTimeOffset absoluteExpiration)
		{
			Cache.Set(key, value, absoluteExpiration);
		}
	}
}
