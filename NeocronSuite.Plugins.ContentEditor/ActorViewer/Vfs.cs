/*
 * Reads and writes a single-file archive made of a fixed header, the file data, and then a
 * directory tree stored in preorder. Loading parses the header, seeks to the directory, reads
 * every entry into LoadedDirTree keyed by preorder index and pulls each entry's data into memory
 * at once. Open and SaveFile work on entries found by exact path. Save rewrites the whole archive:
 * it writes the data first, then a tree rebuilt from the path strings, then goes back to fill in
 * the header and the directory size. ReadStringBlock is a standalone helper, used by the motion
 * loader, for a counted block of zero-terminated strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace NeocronSuite.Plugins.ContentEditor.ActorViewer
{
    public class Vfs
    {
        #region binary block types

        /// <summary>
        /// Compared with the first word of a string block; the ASCII form is skipped and the binary
        /// form is parsed.
        /// </summary>
        private static int STRBLOCK_ASCII_FILE_TYPE = 0x4B4C4253; // 'SBLK'
        private static int STRBLOCK_BIN_FILE_TYPE = 0x424B4253; // 'SBKB'
        #endregion
        /// <summary>
        /// Marshalled as a sequential struct, so Marshal.SizeOf counts 2 padding bytes after
        /// Version: 4 + 2 + 2 + 4 * 4 = 24 bytes on disk.
        /// </summary>
        public struct VFSHeader
        {
            public uint Signature;
            public ushort Version;
            public uint Dispersed;
            public int DirectoryOffset;
            public int DataLength;
            public int EndPosition;
            public static VFSHeader FromBinaryReaderBlock(BinaryReader br)
            {
                VFSHeader ret = new VFSHeader();

                // Pinning stops the GC from moving the buffer while PtrToStructure copies out of
                // it. A stream too short for the header gives an empty header, whose signature
                // fails.
                byte[] buffer = br.ReadBytes(Marshal.SizeOf(typeof(VFSHeader)));
                if (buffer.Length < Marshal.SizeOf(typeof(VFSHeader))) return ret;
                GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                ret = (VFSHeader)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(VFSHeader));
                handle.Free();
                return ret;
            }
            /// <summary>
            /// Copies the struct's bytes through unmanaged memory and writes them; it returns true
            /// on every call.
            /// </summary>
            public static bool ToBinaryWriterBlock(VFSHeader from, BinaryWriter bw)
            {
                int rawsize = Marshal.SizeOf(from);
                byte[] rawdatas = new byte[rawsize];

                IntPtr buffer = Marshal.AllocHGlobal(rawsize);

                Marshal.StructureToPtr(from, buffer, true);
                Marshal.Copy(buffer, rawdatas, 0, rawsize);
                Marshal.FreeHGlobal(buffer);

                bw.Write(rawdatas);

                return true;
            }

        }
        /// <summary>
        /// Node of the tree rebuilt for saving; index is the entry's key in the directory
        /// dictionary, and children holds tree objects.
        /// </summary>
        private class tree
        {
            public string Name;
            public int index;
            public System.Collections.ArrayList children;
        };

        /// <summary>
        /// One directory record; Path is built from the parent's path and Name during loading and
        /// is not stored in the file.
        /// </summary>
        public struct DirTree_Entry
        {
            public string Path;
            public string Name;
            public ulong Time;
            public uint AttributeFlags;
            public int Size;
            /// <summary>
            /// Read and written as raw chars, HintDataLength of them.
            /// </summary>
            public char[] HintData;
            public int HintDataLength;
            public int Offset;
            /// <summary>
            /// When isInMemory is set, opening and saving take the bytes from MemData rather than
            /// from Offset in LoadedStream.
            /// </summary>
            public bool isInMemory;
            public byte[] MemData;
            public bool hasChildren;
        }

        /// <summary>
        /// Size counts from the 'DT01' word to the end of the tree, as SaveToFile computes it.
        /// </summary>
        public struct DirTree_Header
        {
            public uint Signature;
            public int Size;
        }

        #region String block structures
        /// <summary>
        /// Count offsets, followed by Size bytes measured from the start of that offset table.
        /// </summary>
        struct geStrBlock_BinaryFileHeader
        {
            public int Count;
            public uint Size;
        };
        #endregion

        /// <summary>
        /// The archive stream; it is read during loading, and again by Open and SaveFiles for
        /// entries not held in memory.
        /// </summary>
        Stream LoadedStream;
        /// <summary>
        /// Keys run from 0 to Count-1 in preorder, which FindDirectory and SaveFiles rely on when
        /// they loop by index.
        /// </summary>
        Dictionary<int, DirTree_Entry> LoadedDirTree = null;
        /// <summary>
        /// Receives the index of the entry last looked up by Open, or -1 when no path matched.
        /// </summary>
        int readingFrom = 0;
        FileMode _fileMode;

        VFSHeader LoadedVFSHeader;
        
        /// <summary>
        /// True only after a header and directory were read, or after an empty file was created.
        /// </summary>
        bool _isReady = false;
        bool _isDirty = false;
        /// <summary>
        /// Marks a caller-supplied stream, which the finalizer then leaves open.
        /// </summary>
        bool _isStream = false;


        /// <summary>
        /// Rewinds the given stream and parses it at once; isReady tells whether that worked.
        /// </summary>
        public Vfs(Stream FileStream)
        {
            _fileMode = FileMode.Open;
            _isReady = false;
            _isStream = true;
            FileStream.Seek(0, SeekOrigin.Begin);
            loadFile(FileStream);
        }
        /// <summary>
        /// Opens an existing file; a missing file or an open error leaves isReady false without
        /// throwing.
        /// </summary>
        public Vfs(string FileName)
        {
            loadFile(FileName, FileMode.Open);
        }
        public Vfs(string FileName, FileMode filemode)
        {
            _fileMode = filemode;
            loadFile(FileName, filemode);
        }

        /// <summary>
        /// A signature mismatch returns with isReady false and nothing thrown, whereas a malformed
        /// entry throws InvalidDataException from the tree reader.
        /// </summary>
        private void loadFile(Stream FileStream)
        {
            LoadedStream = FileStream;
            // ASCII encoding makes ReadChars take one byte per character, so name and hint lengths
            // count bytes.
            BinaryReader br = new BinaryReader(LoadedStream, System.Text.Encoding.ASCII);

            LoadedVFSHeader = VFSHeader.FromBinaryReaderBlock(br);
            if (LoadedVFSHeader.Signature != 0x30304656) return; // 'VF00'

            LoadedStream.Seek(LoadedVFSHeader.DirectoryOffset, SeekOrigin.Begin);

            DirTree_Header head = new DirTree_Header();
            head.Signature = br.ReadUInt32();
            head.Size = br.ReadInt32();
            if (head.Signature != 0x31305444) return; // 'DT01'

            RecursiveTreeReader(br);
            _isReady = true;
        }
        /// <summary>
        /// In the create modes an empty file starts a new archive in memory with no entries; a
        /// non-empty file, and any file in Open mode, goes on to be parsed.
        /// </summary>
        private void loadFile(string FileName, FileMode filemode)
        {
            _isReady = false;

            switch (filemode)
            {
                case FileMode.CreateNew:
                case FileMode.Create:
                case FileMode.OpenOrCreate:
                    try { LoadedStream = File.Open(FileName, filemode); }
                    catch (Exception) { return; }
                    if (LoadedStream.Length == 0)
                    {
                        // The header gets no offsets and LoadedDirTree stays null, so a later save
                        // writes only the header.
                        LoadedVFSHeader = new VFSHeader();
                        LoadedVFSHeader.Signature = 0x31305444; // 'DT01'
                        _isReady = true;
                        return;
                    }
                    break;
                case FileMode.Open:
                    try { LoadedStream = File.Open(FileName, filemode); }
                    catch (Exception) { return; }
                    break;
                case FileMode.Truncate:
                case FileMode.Append:
                    throw new NotImplementedException();
            }

            loadFile(LoadedStream);
        }

        public bool isReady { get { return _isReady; } }
        public bool isDirty { get { return _isDirty; } }

        /// <summary>
        /// Reads the top-level siblings until the closing marker; found says whether at least one
        /// was read.
        /// </summary>
        private bool RecursiveTreeReader(BinaryReader reader)
        {
            bool found = false;
            while (RecursiveTreeReader(reader, null)) found = true;
            return found;
        }

        /// <summary>
        /// The tree is stored in preorder: an entry, then its children, then a 0xFFFFFFFF marker.
        /// Reads one entry and its children; callers loop over the siblings, so the stack depth
        /// grows with tree depth only. Returns false when the marker is read, meaning no entry
        /// was there.
        /// </summary>
        private bool RecursiveTreeReader(BinaryReader reader, DirTree_Entry? parent)
        {
            DirTree_Entry Entry = new DirTree_Entry();
            int NameLength = 0;
            // The first word of a record matters only as the end marker; any other value begins an
            // entry.
            if (reader.ReadUInt32() == 0xFFFFFFFF) return false;
            NameLength = reader.ReadInt32();
            // A length larger than what remains in the stream throws before anything is allocated.
            if (NameLength > LoadedStream.Length - LoadedStream.Position)
                throw new InvalidDataException("Directory entry name exceeds the archive size.");
            // NameLength counts the terminating zero, which the string drops: 6 reads 'a.bin' plus
            // one zero. A length of zero or less gives an empty name without reading.
            if (NameLength > 0)
                Entry.Name = new string(reader.ReadChars(NameLength), 0, NameLength - 1);
            else
                Entry.Name = "";

            Entry.Time = reader.ReadUInt64();
            Entry.AttributeFlags = reader.ReadUInt32();
            Entry.Size = reader.ReadInt32();
            Entry.Offset = reader.ReadInt32();
            Entry.HintDataLength = reader.ReadInt32();
            if (Entry.HintDataLength > LoadedStream.Length - LoadedStream.Position)
                throw new InvalidDataException("Directory entry hint data exceeds the archive size.");
            if (Entry.HintDataLength > 0)
            {
                Entry.HintData = new char[Entry.HintDataLength];
                Entry.HintData = reader.ReadChars(Entry.HintDataLength);
            }

            int filesize = Entry.Size;
            // With a 1000-byte archive, a 100-byte entry passes only with an Offset from 0 to 900;
            // size 0 skips the offset check.
            if (filesize < 0 || (filesize > 0 && (Entry.Offset < 0 || Entry.Offset > LoadedStream.Length - filesize)))
                throw new InvalidDataException("Directory entry points outside the archive.");
            // The data is read at once and the position restored, so directory parsing resumes
            // right after this record's header.
            long oldpos = LoadedStream.Position;
                if (filesize > 0)
                {
                    Entry.MemData = new byte[filesize];
                    LoadedStream.Seek(Entry.Offset, SeekOrigin.Begin);
                    LoadedStream.Read(Entry.MemData, 0, Entry.Size);
                    LoadedStream.Seek(oldpos, SeekOrigin.Begin);
                    Entry.isInMemory = true;
                }

            // The root record, which has no parent, gets '/' plus its name, so an empty name gives
            // '/'. Under '/' a child 'data' becomes '/data', and under that 'a.bin' becomes
            // '/data/a.bin'.
            if (parent != null)
            {
                if (parent.Value.Path != "/")
                    Entry.Path = parent.Value.Path + "/" + Entry.Name;
                else
                    Entry.Path = parent.Value.Path + Entry.Name;
            }
            else
            {
                Entry.Path = "/" + Entry.Name;
            }
            if (LoadedDirTree == null)
            {
                LoadedDirTree = new Dictionary<int, DirTree_Entry>();
            }

            // The entry is added before its children, so parents get lower keys than their
            // descendants; it is stored again after the loop because Entry is a struct copy and
            // hasChildren changes afterwards.
            int index = LoadedDirTree.Count;
            LoadedDirTree.Add(index, Entry);

            // Each child receives a copy of this entry as its parent; only the Path is used from
            // it.
            while (RecursiveTreeReader(reader, Entry))
                Entry.hasChildren = true;
            LoadedDirTree[index] = Entry;
            return true;
        }
        
        /// <summary>
        /// Scans linearly for an exact, case-sensitive path; it returns the first match, and -1
        /// when there is no tree or no match.
        /// </summary>
        private bool FindDirectory(string dirName, out int matchedDir)
        {
            if (LoadedDirTree == null) { matchedDir = -1; return false; }
            for (int i = 0; i < LoadedDirTree.Count; ++i)
            {
                if (LoadedDirTree[i].Path == dirName)
                {
                    matchedDir = i;
                    return true;
                }
            }
            matchedDir = -1;
            return false;
        }

        /// <summary>
        /// Returns a MemoryStream over the entry's own array, so writes to the stream change the
        /// stored bytes; an unmatched path gives null.
        /// </summary>
        public Stream Open(string FileName)
        {
            if (FindDirectory(FileName, out readingFrom))
            {
                DirTree_Entry Entry = LoadedDirTree[readingFrom];
                if (!Entry.isInMemory)
                {
                    // After loading, only entries with Size 0 reach this branch, since every
                    // larger entry was read during parsing.
                    Entry.MemData = new byte[Entry.Size];
                    LoadedStream.Seek(Entry.Offset, SeekOrigin.Begin);
                    LoadedStream.Read(Entry.MemData, 0, Entry.Size);
                    Entry.isInMemory = true;
                    
                }
                // The entry struct is written back so the cached data stays with the dictionary.
                LoadedDirTree[readingFrom] = Entry;
                return new MemoryStream(Entry.MemData);
            }
            return null;
        }

        /// <summary>
        /// Closes the archive stream even when the caller supplied it; returns true either way.
        /// </summary>
        public bool Close()
        {
            if(LoadedStream!=null)
                LoadedStream.Close();
            return true;
        }

        /// <summary>
        /// Children are found by regular expression on Path: the parent's full path, then one
        /// more name of any characters but '/'.
        /// </summary>
        private tree BuildTree(Dictionary<int, DirTree_Entry> dirList, string branch, int index)
        {
            // Scans every entry for each node, so building the whole tree walks the dictionary
            // once per node.
            tree node = new tree();
            node.Name = branch;
            node.index = index;
            node.children = new System.Collections.ArrayList();
            
            for(int i=0; i < dirList.Count; i++)
            {
                // The root entry, and the branch with a trailing slash, are never taken as
                // children.
                if (dirList[i].Path == "/" ) continue;
                if (dirList[i].Path == branch + "/") continue;
                
                // 'root' marks the top call, whose children are single-segment paths such as
                // '/data'; when saving, the root entry's own name is read back by index.
                if (branch == "root")
                {
                    System.Text.RegularExpressions.Regex childPattern = new System.Text.RegularExpressions.Regex(@"^\/[^\/]+$");
                    if (childPattern.Match(dirList[i].Path).Length > 0)
                    {
                        node.children.Add(BuildTree(dirList, dirList[i].Name, i));
                    }
                }
                else
                {
                    // The pattern starts at the parent's own full path, so folders of the same name
                    // under other parents do not match.
                    System.Text.RegularExpressions.Regex childPattern = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(dirList[index].Path) + @"\/[^\/]+$");
                    // For the parent '/data', '/data/a.bin' matches and '/data/sub/b.bin' does
                    // not.
                    if (childPattern.Match(dirList[i].Path).Length > 0)
                    {
                        node.children.Add(BuildTree(dirList, dirList[i].Name, i));
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Writes each entry's data in key order from the writer's current position and records the
        /// new offsets in a copy of the directory, while LoadedDirTree keeps the old offsets.
        /// Returns false with an empty copy when nothing was loaded.
        /// </summary>
        private bool SaveFiles(BinaryWriter FileWriter, out Dictionary<int,DirTree_Entry> SavedDirTree)
        {
            SavedDirTree = new Dictionary<int, DirTree_Entry>();
            if (LoadedDirTree == null) return false;
            
            
            for (int i=0; i < LoadedDirTree.Count; i++)
            {
                DirTree_Entry curDir = LoadedDirTree[i];
                if (curDir.Size > 0)
                {
                    // Taken before writing, so Offset points at the first byte of this entry's
                    // data.
                    long curpos = FileWriter.BaseStream.Position;
                    if (!curDir.isInMemory)
                    {
                        // An entry not in memory is read from its old offset in LoadedStream,
                        // whose position is then restored.
                        long oldpos = LoadedStream.Position;
                        byte[] buffer = new byte[curDir.Size];
                        LoadedStream.Seek(curDir.Offset, SeekOrigin.Begin);
                        LoadedStream.Read(buffer, 0, curDir.Size);
                        LoadedStream.Seek(oldpos, SeekOrigin.Begin);
                        FileWriter.Write(buffer, 0, curDir.Size);
                    }
                    else
                        FileWriter.Write(curDir.MemData, 0, curDir.Size);
                    curDir.Offset = (int)curpos;
                }
                SavedDirTree.Add(i, curDir);
            }
            return true;
        }
        /// <summary>
        /// Writes one record in the layout the tree reader expects, then its children, then the
        /// 0xFFFFFFFF marker that closes them.
        /// </summary>
        private void SaveFileHeader(tree parent, Dictionary<int, DirTree_Entry> SavedDirTree, BinaryWriter FileWriter)
        {
            DirTree_Entry Entry = SavedDirTree[parent.index];
            
            // A zero lead word; the reader checks this word only for the end marker.
            FileWriter.Write((uint)0);
            // The length counts the terminating zero written after the name, matching the reader's
            // NameLength - 1.
            FileWriter.Write(Entry.Name.Length + 1);
            if (Entry.Name.Length > 0)
                FileWriter.Write(System.Text.Encoding.ASCII.GetBytes(Entry.Name), 0, Entry.Name.Length);
            // With ASCII encoding, a char is written as a single byte.
            FileWriter.Write('\0');
            FileWriter.Write(Entry.Time);
            FileWriter.Write(Entry.AttributeFlags);
            FileWriter.Write(Entry.Size);
            FileWriter.Write(Entry.Offset);
            FileWriter.Write(Entry.HintDataLength);
            if (Entry.HintDataLength > 0)
                FileWriter.Write(Entry.HintData);
            
            // Children are written between the parent and its marker, giving the preorder that the
            // reader rebuilds.
            for(int i=0; i < parent.children.Count; i++)
            {
                tree child = (tree)parent.children[i];
                SaveFileHeader(child, SavedDirTree, FileWriter);
            }
            FileWriter.Write(0xFFFFFFFF);
            return;
        }

        /// <summary>
        /// Finds the '/' entry in LoadedDirTree and uses its key in the saved copy, which has the
        /// same keys; without a '/' entry nothing is written and false is returned.
        /// </summary>
        private bool SaveFileHeaders(BinaryWriter FileWriter, Dictionary<int,DirTree_Entry> SavedDirTree)
        {
            int index;
            if (!FindDirectory("/", out index)) return false;
            SaveFileHeader(BuildTree(SavedDirTree, "root", index), SavedDirTree, FileWriter);
            return true;
        }
        private void SaveToFile()
        {
            SaveToFile(LoadedStream);
        }
        /// <summary>
        /// Writes a placeholder header, the data and the directory, then seeks back to rewrite the
        /// header and the directory size; an early return leaves the placeholder with zero offsets.
        /// </summary>
        private void SaveToFile(Stream OutStream)
        {
            OutStream.Seek(0, SeekOrigin.Begin);
             BinaryWriter FileWriter = new BinaryWriter(OutStream, System.Text.Encoding.ASCII);
            VFSHeader VFSHeady = new VFSHeader();
            VFSHeady.Dispersed = 0;
            VFSHeady.Signature = 0x30304656;
            VFSHeady.Version = 0;
            VFSHeader.ToBinaryWriterBlock(VFSHeady, FileWriter);

            Dictionary<int, DirTree_Entry> SavedDirTree;
            if (!SaveFiles(FileWriter, out SavedDirTree)) return;
            // Data ends where the directory begins, so both fields take the same position; with a
            // 24-byte header and 100 bytes of data it is 124.
            VFSHeady.DirectoryOffset = VFSHeady.DataLength = (int)OutStream.Position;

            FileWriter.Write(0x31305444u); // 'DT01'
            FileWriter.Write(0); // Filesize from this point to EOF

            if (!SaveFileHeaders(FileWriter, SavedDirTree)) return;
        
            // Closes the top-level sibling list, which the single-argument tree reader stops on.
            FileWriter.Write(uint.MaxValue);

            // Includes the 8-byte 'DT01' header; if the tree ends at 200 with the directory at
            // 124, dirsize is 76 and EndPosition is 200.
            int dirsize = (int)OutStream.Position - VFSHeady.DataLength ;

            long EndPos = OutStream.Position;
            OutStream.Seek(0, SeekOrigin.Begin);
            VFSHeady.EndPosition = (int)EndPos;

            // Written in place over the placeholder, now with offsets and the end position.
            VFSHeader.ToBinaryWriterBlock(VFSHeady, FileWriter);
            OutStream.Seek(VFSHeady.DirectoryOffset, SeekOrigin.Begin);
            FileWriter.Write(0x31305444u); // 'DT01'
            FileWriter.Write(dirsize);
            
        }

        #region Wrappers
        /// <summary>
        /// Writes back into the stream the archive was loaded from; returns true on every call.
        /// </summary>
        public bool Save()
        {
            SaveToFile();
            return true;
        }
        /// <summary>
        /// FileMode.Create replaces any existing file; the stream is closed after writing.
        /// </summary>
        public bool Save(string Filename)
        {
            FileStream outstream = new FileStream(Filename, FileMode.Create);
            SaveToFile(outstream);
            outstream.Close();
            return true;
        }

        /// <summary>
        /// Leaves the caller's stream open and positioned just after the rewritten directory
        /// header.
        /// </summary>
        public bool Save(Stream stream)
        {
            SaveToFile(stream);
            return true;
        }

        #endregion

        #region Data functions
        /// <summary>
        /// Replaces the contents of an existing entry only; an unknown path returns false without
        /// adding one. Offset is reset to 0 until the next save assigns a real one.
        /// </summary>
        public bool SaveFile(string filename, Stream filestream)
        {
            int id = -1;
            if (FindDirectory(filename, out id))
            {
                BinaryReader br = new BinaryReader(filestream);
                DirTree_Entry DT = LoadedDirTree[id];
                DT.isInMemory = true;
                DT.Size = (int)filestream.Length;
                DT.Offset = 0;
                // The whole stream is stored from its start; ReadBytes keeps reading until the
                // length is reached.
                filestream.Seek(0, SeekOrigin.Begin);
                DT.MemData = br.ReadBytes((int)filestream.Length);
                LoadedDirTree[id] = DT;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a 4-byte signature and, for the binary form, a count, a size and a Size-byte block
        /// whose first Count * 4 bytes are offsets into the block itself. The ASCII form consumes
        /// 32 chars and gives an empty array, as does an unknown signature after its 4 bytes.
        /// </summary>
        public static string[] ReadStringBlock(BinaryReader blockSource)
        {
            uint block = blockSource.ReadUInt32();
            char[] physPath = new char[32];
            string[] retArray;
            if (block == STRBLOCK_ASCII_FILE_TYPE)
            {
                physPath = blockSource.ReadChars(32);
                retArray = new string[0];
            }
            else if (block == STRBLOCK_BIN_FILE_TYPE)
            {
                geStrBlock_BinaryFileHeader header = new geStrBlock_BinaryFileHeader();
                header.Count = blockSource.ReadInt32();
                header.Size = blockSource.ReadUInt32();
                long remaining = blockSource.BaseStream.Length - blockSource.BaseStream.Position;
                // Limits are checked against the bytes left after the count and size words, before
                // any array is allocated.
                if (header.Count < 0 || (long)header.Count * 4 > remaining || header.Size > remaining)
                    throw new InvalidDataException("String block exceeds the available data.");
                retArray = new string[header.Count];
                int[] index = new int[header.Count];
                byte[] buffer = new byte[header.Size];
                for (int i = 0; i < header.Count; i++)
                {
                    index[i] = blockSource.ReadInt32();
                }
                // Rewinds over the offsets just read so the buffer starts at the offset table,
                // because offsets count from there: with Count 2 the first string can begin at
                // byte 8.
                blockSource.BaseStream.Seek(-header.Count * 4, SeekOrigin.Current);
                buffer = blockSource.ReadBytes((int)header.Size);
                for (int i = 0; i < header.Count; i++)
                {
                    if (index[i] < 0 || index[i] >= buffer.Length)
                        throw new InvalidDataException("String block index is out of range.");
                    // Bytes are mapped one to one to chars until a zero byte or the end of the
                    // buffer; a string whose first byte is zero stays null rather than empty.
                    for (int j = 0; index[i] + j < buffer.Length && buffer[index[i] + j] != 0; j++)
                    {
                        retArray[i] += ((char)buffer[index[i] + j]).ToString();
                    }
                }
            }
            else
            {
                retArray = new string[0];
            }

            return retArray;
        }

        #endregion
        /// <summary>
        /// Closes streams opened from a file name; a stream passed to the constructor is left to
        /// its owner.
        /// </summary>
        ~Vfs()
        {
            if (_isStream) return;
            if(LoadedStream!=null)
                LoadedStream.Close();
        }
    }

}
