// Stand-in for the Realm database library (no registry here serves it): only the members the app calls.
// The objects of one data folder, kept per type in memory and saved to JSON files after each Write.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Realms
{
    internal class RealmStore
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new ReadWriteResolver(),
            DateParseHandling = DateParseHandling.DateTimeOffset,
            Formatting = Formatting.Indented
        };

        private readonly object sync = new object();
        private readonly string folder;
        private readonly Dictionary<Type, IList> tables = new Dictionary<Type, IList>();
        private readonly Dictionary<Type, string> savedText = new Dictionary<Type, string>();
        private int writeDepth;

        public RealmStore(string folder)
        {
            this.folder = folder;
        }

        public void Load(Type type)
        {
            lock (sync)
            {
                Table(type);
            }
        }

        public List<object> Snapshot(Type type)
        {
            lock (sync)
            {
                return Table(type).Cast<object>().ToList();
            }
        }

        /// <summary>
        /// A failed action's changes stay in memory here and are saved with the next Write that
        /// ends, where Realm rolls the transaction back. A nested Write joins the outer one, where
        /// Realm refuses to begin a second transaction.
        /// </summary>
        public void Write(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            lock (sync)
            {
                writeDepth++;
                try
                {
                    action();
                }
                finally
                {
                    writeDepth--;
                }
                // A failed action leaves the files as they were; nested writes save with the outermost one.
                if (writeDepth == 0)
                {
                    SaveAll();
                }
            }
        }

        public object Add(RealmObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
            lock (sync)
            {
                CheckInWrite();
                var type = obj.GetType();
                var table = Table(type);
                if (table.Contains(obj))
                {
                    return obj;
                }
                var key = type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
                if (key != null)
                {
                    var value = key.GetValue(obj);
                    var existing = table.Cast<object>().FirstOrDefault(item => Equals(key.GetValue(item), value));
                    // Realm throws its own exception types for a duplicate primary key and for a
                    // change outside a write, where this stub throws InvalidOperationException for
                    // both.
                    if (existing != null)
                    {
                        throw new InvalidOperationException(
                            "A " + type.Name + " with primary key '" + value + "' is already stored.");
                    }
                }
                // The object is stored as it is, not made managed, so setting its properties
                // outside a Write is not refused as it is in Realm.
                table.Add(obj);
                return obj;
            }
        }

        public void RemoveRange(IEnumerable range)
        {
            lock (sync)
            {
                CheckInWrite();
                var items = range.Cast<object>().ToList();
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        Table(item.GetType()).Remove(item);
                    }
                }
            }
        }

        private void CheckInWrite()
        {
            if (writeDepth == 0)
            {
                throw new InvalidOperationException("Objects can only be added or removed inside Realm.Write.");
            }
        }

        private IList Table(Type type)
        {
            if (tables.TryGetValue(type, out var table))
            {
                return table;
            }
            var listType = typeof(List<>).MakeGenericType(type);
            var path = PathOf(type);
            string text = null;
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
                table = (IList)JsonConvert.DeserializeObject(text, listType, JsonSettings);
            }
            tables[type] = table ?? (IList)Activator.CreateInstance(listType);
            savedText[type] = text;
            return tables[type];
        }

        private void SaveAll()
        {
            Directory.CreateDirectory(folder);
            foreach (var pair in tables)
            {
                var text = JsonConvert.SerializeObject(pair.Value, JsonSettings);
                if (text == savedText[pair.Key])
                {
                    continue;
                }
                var path = PathOf(pair.Key);
                var temporary = path + ".tmp";
                File.WriteAllText(temporary, text);
                File.Move(temporary, path, true);
                savedText[pair.Key] = text;
            }
        }

        private string PathOf(Type type)
        {
            return Path.Combine(folder, type.FullName + ".json");
        }

        // Saves public properties that can be both read and written, nothing else.
        private class ReadWriteResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).Where(p => p.Readable && p.Writable).ToList();
            }
        }
    }
}
