// Stand-in for the game's backend services (not to be had): the data file, the live sessions and the checks every call passes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using NeocronSuite.Core.Services;

namespace NeocronBackend
{
    /// <summary>
    /// Loads NeocronBackend.data.xml beside this assembly, writes each change back and knows the live sessions
    /// (kept in memory: they end with the program).
    /// </summary>
    internal static class BackendStore
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<Guid, AccountRecord> Sessions = new Dictionary<Guid, AccountRecord>();
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(BackendData));
        private static BackendData _data;

        private static string DataFile => Path.Combine(Path.GetDirectoryName(typeof(BackendStore).Assembly.Location), "NeocronBackend.data.xml");

        /// <summary>
        /// Runs <paramref name="work"/> on the data under the store's lock.
        /// </summary>
        public static T Use<T>(Func<BackendData, T> work)
        {
            lock (Sync)
            {
                if (_data == null)
                {
                    using (var stream = File.OpenRead(DataFile))
                        _data = (BackendData)Serializer.Deserialize(stream);
                }
                return work(_data);
            }
        }

        /// <summary>
        /// Writes the data back to the file; call inside <see cref="Use{T}"/>.
        /// </summary>
        public static void Save()
        {
            using (var stream = File.Create(DataFile))
                Serializer.Serialize(stream, _data);
        }

        /// <summary>
        /// Opens a session for the account; call inside <see cref="Use{T}"/>.
        /// </summary>
        public static Guid OpenSession(AccountRecord account)
        {
            var token = Guid.NewGuid();
            Sessions[token] = account;
            return token;
        }

        /// <summary>
        /// The account of a live session, or null.
        /// </summary>
        public static AccountRecord SessionAccount(Guid token)
        {
            lock (Sync)
                return Sessions.TryGetValue(token, out var account) ? account : null;
        }

        /// <summary>
        /// Runs <paramref name="work"/> for a live session and marks the result succeeded; a dead token,
        /// or an <see cref="InvalidOperationException"/> of the work, gives a failed result with its message.
        /// </summary>
        public static T Call<T>(Guid token, Func<BackendData, AccountRecord, T> work) where T : BackendResult, new()
        {
            var account = SessionAccount(token);
            if (account == null)
                return new T { ExceptionMessage = "The session is not valid, please log in." };
            try
            {
                var result = Use(data => work(data, account));
                result.RequestSucceeded = true;
                return result;
            }
            catch (InvalidOperationException e)
            {
                return new T { ExceptionMessage = e.Message };
            }
        }

        public static ServerRecord Server(BackendData data, string name)
        {
            return data.Servers.FirstOrDefault(s => string.Equals(s.Configuration.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"Unknown server '{name}'.");
        }

        public static SectionRecord Section(BackendData data, string name)
        {
            return data.Sections.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"Unknown section '{name}'.");
        }

        /// <summary>
        /// A detached copy, so that callers never change the stored data behind the backend's back.
        /// </summary>
        public static T Copy<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, value);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
