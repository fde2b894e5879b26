// Stand-in for the Realm database library (no registry here serves it): only the members the app calls.
// Objects live in memory, one store per data folder, and each type is saved as a JSON array in
// <data folder>/realm/<type full name>.json (data folder: CHECKIN_DATA, read at each GetInstance).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Realms
{
    public class Realm : IDisposable
    {
        private static readonly object StoresSync = new object();
        private static readonly Dictionary<string, RealmStore> Stores = new Dictionary<string, RealmStore>();

        private readonly RealmStore store;

        private Realm(RealmStore store)
        {
            this.store = store;
        }

        public static Realm GetInstance()
        {
            var folder = Path.GetFullPath(Path.Combine(DataFolder(), "realm"));
            lock (StoresSync)
            {
                if (!Stores.TryGetValue(folder, out var store))
                {
                    store = new RealmStore(folder);
                    Stores.Add(folder, store);
                }
                return new Realm(store);
            }
        }

        // A live query: each enumeration sees the objects stored at that moment, as the same instances.
        public IQueryable<T> All<T>() where T : RealmObject
        {
            store.Load(typeof(T));
            return new LiveResults<T>(store).AsQueryable();
        }

        // Runs the action under the store's lock, then saves the types it holds.
        public void Write(Action action)
        {
            store.Write(action);
        }

        public T Add<T>(T obj) where T : RealmObject
        {
            return (T)store.Add(obj);
        }

        public void RemoveRange<T>(IQueryable<T> range) where T : RealmObject
        {
            if (range == null)
            {
                throw new ArgumentNullException(nameof(range));
            }
            store.RemoveRange(range);
        }

        public void Dispose()
        {
        }

        private static string DataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("CHECKIN_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                folder = Path.Combine(home, ".checkin-data");
            }
            return folder;
        }

        private class LiveResults<T> : IEnumerable<T> where T : RealmObject
        {
            private readonly RealmStore store;

            public LiveResults(RealmStore store)
            {
                this.store = store;
            }

            public IEnumerator<T> GetEnumerator()
            {
                return store.Snapshot(typeof(T)).Cast<T>().GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
