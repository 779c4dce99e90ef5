// Stand-in for the game's backend services (not to be had): the backend's data as kept in NeocronBackend.data.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Neocron.Pegasus.Data.Dto;
using Neocron.Pegasus.Data.Dto.Links;

namespace NeocronBackend
{
    /// <summary>
    /// Everything the backend keeps: accounts with their credentials, game servers, file system sections.
    /// </summary>
    public class BackendData
    {
        public List<AccountRecord> Accounts { get; set; } = new List<AccountRecord>();

        public List<ServerRecord> Servers { get; set; } = new List<ServerRecord>();

        public List<SectionRecord> Sections { get; set; } = new List<SectionRecord>();
    }

    /// <summary>
    /// A member account and the credentials that log it in.
    /// </summary>
    public class AccountRecord
    {
        public AccountData Data { get; set; }

        public List<Credential> Credentials { get; set; } = new List<Credential>();
    }

    public enum CredentialKind
    {
        Account,
        Directory,
        AuthKey
    }

    /// <summary>
    /// A login name (none for auth keys) with the salted SHA-256 hash of its secret; the secret itself is never kept.
    /// </summary>
    public class Credential
    {
        [XmlAttribute]
        public CredentialKind Kind { get; set; }

        [XmlAttribute]
        public string Login { get; set; }

        [XmlAttribute]
        public string Salt { get; set; }

        [XmlAttribute]
        public string Hash { get; set; }

        public static Credential Create(CredentialKind kind, string login, string secret)
        {
            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(salt);
            var credential = new Credential { Kind = kind, Login = login, Salt = Convert.ToBase64String(salt) };
            credential.Hash = credential.HashOf(secret);
            return credential;
        }

        public bool Matches(string secret) => secret != null && Hash == HashOf(secret);

        private string HashOf(string secret)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Convert.FromBase64String(Salt).Concat(Encoding.UTF8.GetBytes(secret)).ToArray()));
        }
    }

    /// <summary>
    /// A game server with its dynamic scripts and world instances.
    /// </summary>
    public class ServerRecord
    {
        public ServerConfiguration Configuration { get; set; }

        public List<DynamicScript> Scripts { get; set; } = new List<DynamicScript>();

        public List<World> Worlds { get; set; } = new List<World>();
    }

    /// <summary>
    /// A section of the online file system: its world definitions and its files.
    /// </summary>
    public class SectionRecord
    {
        [XmlAttribute]
        public string Name { get; set; }

        public List<WorldDefinition> WorldDefinitions { get; set; } = new List<WorldDefinition>();

        public List<StoredFile> Files { get; set; } = new List<StoredFile>();
    }

    /// <summary>
    /// A file of a section; paths use backslashes.
    /// </summary>
    public class StoredFile
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlText]
        public byte[] Data { get; set; }
    }
}
