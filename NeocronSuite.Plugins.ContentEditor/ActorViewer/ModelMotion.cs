/*
 * Parses a sequence of binary motion records from a stream into an array of geMotion values, each
 * of which can hold a leaf of named paths with translation and rotation keyframe lists. loadMotion
 * reads the records one after another from the stream. For a leaf it reads a header, an optional
 * name string block through Vfs.ReadStringBlock, and then one header word per path that says which
 * channel chunks follow. getTranslationData and getRotationData each consume one length-prefixed
 * chunk, decode its property word and fill a list of key objects; any false they return stops the
 * whole load. isLoaded becomes true only when every record has been walked without an early false.
 */
using System;

namespace NeocronSuite.Plugins.ContentEditor.ActorViewer
{
    class ModelMotion
    {
        /// <summary>
        /// Set by loadMotion only after the loop over all records finishes; an early false return
        /// leaves it as it was.
        /// </summary>
        public bool isLoaded;
        /// <summary>
        /// Holds one slot per requested record; a slot whose signature does not match keeps default
        /// values, a null Name and the UNDECIDED node type.
        /// </summary>
        public geMotion[] loadedMotions;
        #region binary block types

        /// <summary>
        /// Compared against the upper 16 bits of each path header word; only a matching word is
        /// decoded into channels.
        /// </summary>
        private short GE_PATH_BINARY_FILE_VERSION = 0x1001; // 0x1001
        private int GE_PATH_ASCII_FILE_TYPE = 0x48544150; // 'PATH'

        /// <summary>
        /// Masks 7 bits out of the path header word for each interpolation type.
        /// </summary>
        private byte GE_PATH_MAX_INT_TYPE_COUNT = 0x7F; // 0x7F
        //New binary format data
        private byte GE_PATH_TRANS_SHIFT_INTO_HEADER = 0x09; // 0x09
        /// <summary>
        /// For the same header, (0x10010203 &gt;&gt; 2) &amp; 0x7F takes bits 2 to 8, which are 0
        /// here.
        /// </summary>
        private byte GE_PATH_ROT_SHIFT_INTO_HEADER = 0x02; // 0x02
        #endregion

        #region Interpolation Types
        /// <summary>
        /// Values 0 to 2 come from bits 16 to 23 of a translation chunk's property word; both
        /// Hermite values select the larger Hermite frame size.
        /// </summary>
        public enum geMotion_VKInterpolationType
        {
            VKFRAME_LINEAR,
            VKFRAME_HERMITE,
            VKFRAME_HERMITE_ZERO_DERIV
        };

        /// <summary>
        /// Values 0 to 2 come from the rotation chunk's property word; SQUAD selects the Squad
        /// frame size, LINEAR and SLERP the plain one.
        /// </summary>
        public enum geMotion_QKInterpolationType
        {
            QKFRAME_LINEAR,
            QKFRAME_SLERP,
            QKFRAME_SQUAD
        };
        #endregion

        #region Compression Types
        /// <summary>
        /// Tested against bits 8 to 15 of a translation property word; only bit 1 is defined, and
        /// when it is set getTranslationData fails.
        /// </summary>
        [Flags]
        public enum geMotion_VKCompressionType
        {
            VKFRAME_LINEARTIME_COMPRESSION = 1<<1,
        };
        /// <summary>
        /// Taken from bits 8 to 15 of a rotation property word; either flag set makes
        /// getRotationData fail, the hinge flag only after the key times are read.
        /// </summary>
        [Flags]
        public enum geMotion_QKCompressionType
        {
            QKFRAME_HINGE_COMPRESSION = 1<<0,
            QKFRAME_LINEARTIME_COMPRESSION = 1<<1
        };
        #endregion

        #region Node type

        /// <summary>
        /// Stored as the byte after MaintainNames; only LEAF carries data the loader reads, and any
        /// byte above 2 fails the load.
        /// </summary>
        public enum geMotion_NodeType
        {
            MOTION_NODE_UNDECIDED,
            MOTION_NODE_BRANCH,
            MOTION_NODE_LEAF
        }
        #endregion

        #region Keyframe classes and structures
        /// <summary>
        /// Sequential layout makes the class measurable by Marshal.SizeOf, as getTranslationData
        /// does for LINEAR interpolation.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class geVKFrame
        {
            public float Time;
            public GenesisVector3D V;
        }
        /// <summary>
        /// Adds two derivative vectors; its marshalled size is taken for both Hermite interpolation
        /// types.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class geVKFrame_Hermite : geVKFrame
        {
            public GenesisVector3D SDerivative;
            public GenesisVector3D DDerivative;
        }

        /// <summary>
        /// Components are read from the file in W, X, Y, Z order.
        /// </summary>
        public struct geQuaternion
        {
            public float W, X, Y, Z;
        }
        /// <summary>
        /// Base rotation key; the loader creates only this type and fills in Time and Q.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class QKeyframe
        {
            public float Time;
            public geQuaternion Q;
        }
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class geQKFrame_Slerp : QKeyframe
        { /* Nothing extra for linear; Q already used */}
        /// <summary>
        /// Its marshalled size, QuadrangleCorner included, is taken for SQUAD interpolation.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class geQKFrame_Squad: QKeyframe
        { public geQuaternion QuadrangleCorner; }
        #endregion

        #region Motion Paths
        /// <summary>
        /// A value type held in an array, so the loader writes its fields through
        /// loadedMotions[motion] directly; copying an element into a local first would lose the
        /// writes.
        /// </summary>
        public struct geMotion
        {
            public string Name;
            public int CloneCount;
            /// <summary>
            /// A raw byte read right after the chunk size and kept without being interpreted.
            /// </summary>
            public byte MaintainNames;
            public geMotion_NodeType NodeType;
            /// <summary>
            /// Nested struct, filled in place only for LEAF records.
            /// </summary>
            public geMotion_Leaf Leaf;
        }

        /// <summary>
        /// Three 32-bit words read in this order; bit 0x02 of Flags means a string block of names
        /// follows.
        /// </summary>
        public struct geMotion_BinaryFileLeafHeader
        {
            public int PathCount;
            public int NameChecksum;
            public uint Flags;
        };

        /// <summary>
        /// PathCount equals the length of PathArray; NameArray stays null unless the header flag
        /// asks for names.
        /// </summary>
        public struct geMotion_Leaf
        {
            public int PathCount;
            public int NameChecksum;
            public string[] NameArray;
            public gePath[] PathArray;
        };

        /// <summary>
        /// The loader sets Dirty and RefCount to zero and changes neither afterwards in this file.
        /// </summary>
        public struct gePath
        {
            public gePath_Channel Rotation, Translation;
            public uint Dirty;
            public int Looped;
            public uint RefCount;
        }

        /// <summary>
        /// KeyList holds geVKFrame objects for translation or QKeyframe objects for rotation;
        /// InterpolationType holds the enum value taken from the chunk.
        /// </summary>
        public struct gePath_Channel
        {
            public System.Collections.ArrayList KeyList;

            public int InterpolationType;
            /// <summary>
            /// The loader never sets these, so they stay 0.
            /// </summary>
            public float StartTime;
            public float EndTime;

            /// <summary>
            /// The loader starts LastKey1Time at 0 and LastKey2Time at -1 for both channels.
            /// </summary>
            public int LastKey1;
            public int LastKey2; // Interpolates between keys 1 and 2
            public float LastKey1Time;
            public float LastKey2Time; // Time at which keys 1 and 2 occur
        }
        #endregion

        /// <summary>
        /// Leaves loadedMotions null and isLoaded false until loadMotion is called.
        /// </summary>
        public ModelMotion() { }
        /// <summary>
        /// The result of loadMotion is discarded, so isLoaded is the only sign of whether loading
        /// succeeded.
        /// </summary>
        public ModelMotion(System.IO.Stream fileStream, int MotionCount)
        {
            loadMotion(fileStream, MotionCount);
        }
        /// <summary>
        /// Reads MotionCount records from the stream's current position. It returns false on a null
        /// stream, an ASCII record signature, an unknown node type or any failed channel chunk.
        /// loadedMotions is replaced before reading, so a failed load leaves a partly filled array.
        /// </summary>
        public bool loadMotion(System.IO.Stream fileStream, int MotionCount)
        {
            if (fileStream == null)
                return false;
            // A negative MotionCount throws here; zero gives an empty array and a true result.
            loadedMotions = new geMotion[MotionCount];
            for (int motion = 0; motion < MotionCount; motion++)
            { 
                System.IO.BinaryReader fs = new System.IO.BinaryReader(fileStream);
                uint signature = fs.ReadUInt32();
                // The ASCII form is not parsed and ends the whole load with false.
                if (signature == 0x4E544F4D) // 'MOTN'
                    return false;
                else if (signature == 0x424E544D /*'MTNB'*/ && fs.ReadUInt32() == 0xF0 /*FileSize=Header+Data */)
                {
                    // The size word is read only when the signature is 'MTNB', because &&
                    // short-circuits; any other signature or size leaves this slot at its
                    // defaults, and the loop moves on to the next record.
                    short ChunkSize = fs.ReadInt16();
                    loadedMotions[motion].MaintainNames = fs.ReadByte();
                    loadedMotions[motion].NodeType = (geMotion_NodeType)fs.ReadByte();
                    // ChunkSize counts the name with its terminating zero: a value of 5 reads four
                    // characters into Name and consumes the zero with ReadChar.
                    if (ChunkSize > 0)
                    {
                        loadedMotions[motion].Name = new string(fs.ReadChars(ChunkSize - 1));
                        fs.ReadChar();
                    }
                    // UNDECIDED and BRANCH records carry nothing more here; only LEAF reads
                    // further data.
                    switch (loadedMotions[motion].NodeType)
                    {
                        case geMotion_NodeType.MOTION_NODE_UNDECIDED:
                            break;
                        case geMotion_NodeType.MOTION_NODE_BRANCH:
                            break;
                        case geMotion_NodeType.MOTION_NODE_LEAF:
                            geMotion_BinaryFileLeafHeader leafHeader = new geMotion_BinaryFileLeafHeader();
                            loadedMotions[motion].Leaf = new geMotion_Leaf();
                            leafHeader.PathCount = fs.ReadInt32();
                            leafHeader.NameChecksum = fs.ReadInt32();
                            leafHeader.Flags = fs.ReadUInt32();
                            // Flag bit 0x02 means a string block of path names sits between the
                            // leaf header and the path headers.
                            if ((leafHeader.Flags & 0x02) == 0x02)
                                loadedMotions[motion].Leaf.NameArray = Vfs.ReadStringBlock(fs);

                            // Each path needs at least its 4-byte header word, so a count above
                            // the remaining bytes divided by 4 cannot fit; with 40 bytes left, at
                            // most 10 paths pass.
                            if (leafHeader.PathCount < 0 || leafHeader.PathCount > (fs.BaseStream.Length - fs.BaseStream.Position) / 4)
                                return false;

                            loadedMotions[motion].Leaf.PathCount = leafHeader.PathCount;
                            loadedMotions[motion].Leaf.PathArray = new gePath[leafHeader.PathCount];
                            for (int i = 0; i < leafHeader.PathCount; i++)
                            {
                                // The upper 16 bits carry the version, bits 9 to 15 and 2 to 8 the
                                // translation and rotation interpolation types, and bits 1 and 0
                                // the chunk-present flags.
                                int channelheader = fs.ReadInt32();
                                gePath ImportPath = new gePath();
                                if ((short)(channelheader >> 16) == GE_PATH_BINARY_FILE_VERSION)
                                {
                                    // These header-derived types are replaced by the chunk's own
                                    // interpolation value when the matching chunk is read below,
                                    // because the out parameter writes into the same field.
                                    ImportPath.Translation.InterpolationType = (channelheader >> GE_PATH_TRANS_SHIFT_INTO_HEADER) & GE_PATH_MAX_INT_TYPE_COUNT;
                                    ImportPath.Rotation.InterpolationType = (channelheader >> GE_PATH_ROT_SHIFT_INTO_HEADER) & GE_PATH_MAX_INT_TYPE_COUNT;
                                    // Both channels start with key times 0 and -1.
                                    ImportPath.Translation.LastKey1Time = 0.0f;
                                    ImportPath.Translation.LastKey2Time = -1.0f;
                                    ImportPath.Rotation.LastKey1Time = 0.0f;
                                    ImportPath.Rotation.LastKey2Time = -1.0f;
                                    ImportPath.Dirty = 0;
                                    ImportPath.Looped = 0;
                                    ImportPath.RefCount = 0;
                                    // Bit 1 flags a translation chunk and bit 0 a rotation chunk;
                                    // translation is read first, matching the file order, and
                                    // rotation overwrites Looped when both are present. A chunk that
                                    // cannot be read fails the whole load.
                                    if (((channelheader >> 1) & 1) != 0 && !getTranslationData(fs, out ImportPath.Looped, out ImportPath.Translation.InterpolationType, out ImportPath.Translation.KeyList))
                                        return false;
                                    if ((channelheader & 1) != 0 && !getRotationData(fs, out ImportPath.Looped, out ImportPath.Rotation.InterpolationType, out ImportPath.Rotation.KeyList))
                                        return false;
                                }

                                else
                                {
                                    int id = channelheader;
                                    int type = GE_PATH_ASCII_FILE_TYPE;
                                }
                                
                                // ImportPath is a struct, so it is copied into the array only
                                // after all its fields are filled; a header with another version
                                // stores the default path.
                                loadedMotions[motion].Leaf.PathArray[i] = ImportPath;
                            }
                            break;
                        default:
                            return false;

                    }
                }

            }
            // Reached only when every record was walked without an early return.
            isLoaded = true;
            return true;
        }

        /// <summary>
        /// Reads one translation chunk: a 32-bit length, then that many bytes holding a property
        /// word, a key count, all key times and then all key vectors. The out values are assigned
        /// on every path, as C# requires, so the caller's path fields still get values when a chunk
        /// fails.
        /// </summary>
        private bool getTranslationData(System.IO.BinaryReader binStream, out int Looping, out int outInterpolation, out System.Collections.ArrayList TranslationList)
        {
            int offset = 0;
            int chunksize = binStream.ReadInt32();
            // The chunk length has to hold the property word and the count, and fit in what remains
            // of the stream, before any bytes are read.
            if (chunksize < 8 || chunksize > binStream.BaseStream.Length - binStream.BaseStream.Position)
            {
                Looping = 0;
                outInterpolation = 0;
                TranslationList = new System.Collections.ArrayList();
                return false;
            }
            byte[] buffer;
            // The whole chunk is taken at once; later offsets index into this buffer and never
            // touch the stream.
            buffer = binStream.ReadBytes(chunksize);
            uint prop = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            // Property word layout: bits 16 to 23 hold the interpolation, bits 8 to 15 the
            // compression flags and bit 0 the looping flag; 0x00010001 gives HERMITE, no
            // compression and looping 1.
            geMotion_VKInterpolationType Interpolation = (geMotion_VKInterpolationType)((prop >> 16) & 0xFF);
            outInterpolation = (int)Interpolation;
            geMotion_VKCompressionType Compression = (geMotion_VKCompressionType)((prop >> 8) & 0xFF);
            Looping = (int)prop & 1;
            int count = BitConverter.ToInt32(buffer, offset);
            offset += 4;
            // Each key needs 4 bytes of time and 12 of vector, 16 in all; a 40-byte chunk leaves
            // 32 bytes after the two words, so a count of up to 2 passes.
            if (count < 0 || count > (buffer.Length - offset) / 16)
            {
                TranslationList = new System.Collections.ArrayList();
                return false;
            }
            // Keys are created first so that the two passes below fill time and vector into the
            // same objects.
            TranslationList = new System.Collections.ArrayList(count);
            for (int i=0; i < count; i++)
            {
                TranslationList.Add(new geVKFrame());
            }
            int FrameSize = 0;
            // An interpolation value outside 0 to 2 fails the chunk here, after the list of blank
            // keys already exists.
            switch (Interpolation)
            {
                case ModelMotion.geMotion_VKInterpolationType.VKFRAME_LINEAR:
                    FrameSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ModelMotion.geVKFrame));
                    break;
                case ModelMotion.geMotion_VKInterpolationType.VKFRAME_HERMITE:
                case ModelMotion.geMotion_VKInterpolationType.VKFRAME_HERMITE_ZERO_DERIV:
                    FrameSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ModelMotion.geVKFrame_Hermite));
                    break;
                default:
                    System.Console.WriteLine("Frame Translation : Unknown Interpolation");
                    return false;

            }

            // Compressed times are rejected; the list keeps its zeroed keys and the caller fails
            // the load.
            if (Compression.HasFlag(ModelMotion.geMotion_VKCompressionType.VKFRAME_LINEARTIME_COMPRESSION))
            {
                System.Console.WriteLine("Frame Translation : Linear Time Compression Not implemented");
                return false;
            }
            // Times come first as one block of count floats, so the vector pass starts at offset 8
            // + 4 * count.
            for(int i=0; i < count; i++)
            {
                // geVKFrame is a class, so key refers to the list's own object and the write-back
                // stores the same reference.
                geVKFrame key = (geVKFrame)TranslationList[i];
                key.Time = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                TranslationList[i] = key;
            }
            for(int i=0; i < count; i++)
            {
                geVKFrame key = (geVKFrame)TranslationList[i];
                // Vector components are stored as x, y, z for each key in turn.
                key.V.x = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                key.V.y = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                key.V.z = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                TranslationList[i] = key;
            }
            return true;
        }


        /// <summary>
        /// Uses the same chunk layout as getTranslationData, except that each key is a time plus a
        /// four-float quaternion, and hinge compression is checked as well.
        /// </summary>
        private bool getRotationData(System.IO.BinaryReader binStream, out int Looping, out int outInterpolation, out System.Collections.ArrayList RotationList)
        {
            int offset = 0;
            int chunksize = binStream.ReadInt32();
            // The chunk has to hold the property word and the count and fit in the remaining
            // stream.
            if (chunksize < 8 || chunksize > binStream.BaseStream.Length - binStream.BaseStream.Position)
            {
                Looping = 0;
                outInterpolation = 0;
                RotationList = new System.Collections.ArrayList();
                return false;
            }
            byte[] buffer;
            buffer = binStream.ReadBytes(chunksize);
            uint prop = BitConverter.ToUInt32(buffer, offset);
            offset += 4;
            geMotion_QKInterpolationType Interpolation = (geMotion_QKInterpolationType)((prop >> 16) & 0xFF);
            outInterpolation = (int)Interpolation;
            geMotion_QKCompressionType Compression = (geMotion_QKCompressionType)((prop >> 8) & 0xFF);
            Looping = (int)prop & 1;
            int count = BitConverter.ToInt32(buffer, offset);
            offset += 4;
            // Each key takes 4 bytes of time and 16 of quaternion, 20 in all; 48 bytes after the
            // two words allow at most 2 keys.
            if (count < 0 || count > (buffer.Length - offset) / 20)
            {
                RotationList = new System.Collections.ArrayList();
                return false;
            }
            RotationList = new System.Collections.ArrayList(count);
            for (int i = 0; i < count; i++)
            {
                RotationList.Add(new QKeyframe());
            }
            int FrameSize = 0;
            switch (Interpolation)
            {
                case ModelMotion.geMotion_QKInterpolationType.QKFRAME_LINEAR:
                case ModelMotion.geMotion_QKInterpolationType.QKFRAME_SLERP:
                    FrameSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ModelMotion.QKeyframe));
                    break;
                case ModelMotion.geMotion_QKInterpolationType.QKFRAME_SQUAD:
                    FrameSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ModelMotion.geQKFrame_Squad));
                    break;
                default:
                    System.Console.WriteLine("Frame Translation : Unknown Interpolation");
                    return false;

            }

            // A set linear-time flag fails the chunk before any key time is read.
            if (Compression.HasFlag(ModelMotion.geMotion_QKCompressionType.QKFRAME_LINEARTIME_COMPRESSION))
            {
                System.Console.WriteLine("Frame Rotation : Linear Time Compression Not implemented");
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                QKeyframe key = (QKeyframe)RotationList[i];
                key.Time = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                RotationList[i] = key;
            }
            // Hinge compression is rejected only after the times are filled, so the list that
            // comes back holds times with zero quaternions.
            if (Compression.HasFlag(ModelMotion.geMotion_QKCompressionType.QKFRAME_HINGE_COMPRESSION))
            {
                System.Console.WriteLine("Frame Rotation : Hinge Compression Not implemented");
                return false;
            }
            // The quaternion pass starts at offset 8 + 4 * count and reads W, X, Y, Z for each
            // key.
            for (int i = 0; i < count; i++)
            {
                QKeyframe key = (QKeyframe)RotationList[i];
                key.Q.W = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                key.Q.X = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                key.Q.Y = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                key.Q.Z = BitConverter.ToSingle(buffer, offset);
                offset += 4;
                RotationList[i] = key;
            }
            return true;
        }
    }
}
