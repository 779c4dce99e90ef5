/*
 * Parses a binary body geometry stream into skin vertices with UVs, bones with attachment
 * transforms and parent links, materials, and per-level triangle lists. Fixed-layout records are
 * read by copying raw bytes into marshaled structs; counted arrays are read field by field.
 * getVertices places each vertex by walking its bone chain upward, applying each bone's attachment
 * transform plus any per-bone translation and rotation the caller supplies. It records the
 * resulting bounding box, which BoundingBox later reports. Triangle queries return vertex indices
 * accumulated over detail levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace NeocronSuite.Plugins.ContentEditor.ActorViewer
{

    /// <summary>
    /// Genesis Vector3D Class
    /// </summary>
    struct GenesisVector3D
    {
        public float x;
        public float y;
        public float z;

        public System.Windows.Media.Media3D.Vector3D toVector3d()
        {
            return new System.Windows.Media.Media3D.Vector3D(x, y, z);
        }

        /// <summary>
        /// Reads 12 bytes (three floats under the marshaled layout) into a pinned buffer and
        /// reinterprets them as the struct. The handle is freed before returning.
        /// </summary>
        public static GenesisVector3D FromBinaryReaderBlock(System.IO.BinaryReader br)
        {
            byte[] structBytes = br.ReadBytes(Marshal.SizeOf(typeof(GenesisVector3D)));
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(structBytes, System.Runtime.InteropServices.GCHandleType.Pinned);
            GenesisVector3D vector = (GenesisVector3D)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(GenesisVector3D));
            handle.Free();
            return vector;
        }

        public System.Windows.Media.Media3D.Point3D toPoint3d()
        {
            return new System.Windows.Media.Media3D.Point3D(x, y, z);
        }
    };


    class Model_Body
    {
        /// <summary>
        /// Body File Header Information
        /// </summary>
        private static int GE_BODY_FILE_TYPE = 1581535042;
        private static short GE_BODY_FILE_VERSION = 241; //== 0xF1

        

        /// <summary>
        /// Body Structure
        /// </summary>
        private struct geBody_Bone
        {
            public GenesisVector3D BoundingBoxMin;
            public GenesisVector3D BoundingBoxMax;
            public geXForm3d AttachmentMatrix;
            public short ParentBoneIndex;

            /// <summary>
            /// Under sequential layout a bone is 24 bytes of box corners, 48 bytes of transform and
            /// 2 bytes of parent index, padded to 76. So this reads 76 bytes per bone.
            /// </summary>
            public static geBody_Bone FromBinaryReaderBlock(System.IO.BinaryReader br)
            {
                byte[] structBytes = br.ReadBytes(Marshal.SizeOf(typeof(geBody_Bone)));
                System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(structBytes, System.Runtime.InteropServices.GCHandleType.Pinned);
                geBody_Bone bone = (geBody_Bone)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(geBody_Bone));
                handle.Free();
                return bone;
            }
        };

        //generic Eigenschaften
        private bool _isLoaded = true;
        /// <summary>
        /// Defaults to true. The stream constructor overwrites it with the result of loadModel.
        /// </summary>
        public bool isLoaded
        {
            get
            {
                return _isLoaded;
            }
            set
            {
                _isLoaded = value;
            }
        }
        

        /// <summary>
        /// Triangle Structure
        /// </summary>
        private class geBody_Triangle
        {
            /// <summary>
            /// Indices into the skin vertex array; these are the values the triangle queries
            /// return.
            /// </summary>
            public Int16[] VtxIndex = new Int16[3];
            public Int16[] NormalIndex = new Int16[3];
            /// <summary>
            /// Compared with the requested material in getTriangleIndices(LOD, materialIndex).
            /// </summary>
            public Int16 MaterialIndex;
            public UInt16 Flags;
        };

        /// <summary>
        /// Genesis Body Structure
        /// </summary>
        private class geBody
        {
            public GenesisVector3D BoundingBoxMin;
            public GenesisVector3D BoundingBoxMax;
            public Int16 XSkinVertexCount;
            public geBody_XSkinVertex[] XSkinVertexArray;
            public Int16 SkinNormalCount;
            public geBody_Normal[] SkinNormalArray;
            public Int16 BoneCount;
            public geBody_Bone[] BoneArray;
            public string[] BoneNames;
            public Int16 MaterialCount;
            public geBody_Material[] MaterialArray;
            public string[] MaterialNames;
            public Int32 LevelsOfDetail;
            /// <summary>
            /// Fixed at four slots; loadModel rejects any level count above this.
            /// </summary>
            public geBody_TriangleList[] SkinFaces = new geBody_TriangleList[4];
        }   

        /// <summary>
        /// Triangle List Structure
        /// </summary>
        private struct geBody_TriangleList
        {
            public Int16 FaceCount;
            public geBody_Triangle[] FaceArray;
        };


        /// <summary>
        /// Material Structure
        /// </summary>
        private struct geBody_Material
        {
            public Int32 Bitmap;
            public float Red;
            public float Green;
            public float Blue;
        };

        /// <summary>
        /// Normal Structure
        /// </summary>
        private struct geBody_Normal
        {
            /// <summary>
            /// Only the marshaled size of this struct is used: 12 + 1 + 1 padding + 2 = 16 bytes,
            /// the stride loadModel skips for each normal.
            /// </summary>
            private GenesisVector3D Normal;
            private byte LevelOfDetailMask;
            private Int16 BoneIndex;
        };

        /// <summary>
        /// XSkin Vertex Structure
        /// </summary>
        private struct geBody_XSkinVertex
        {
            public GenesisVector3D XPoint;
            public float XU;
            public float XV;
            public byte LevelOfDetailMask;
            /// <summary>
            /// Stored after loadModel has already shifted it down 8 bits. A negative value makes
            /// getVertices leave the vertex at its raw position.
            /// </summary>
            public Int16 BoneIndex;
        };

        /// <summary>
        /// Transformation Structure
        /// </summary>
        private struct geXForm3d
        {
            /// <summary>
            /// A, B and C are the rows that getVertices dots with a point; Translation is added
            /// afterwards.
            /// </summary>
            public GenesisVector3D A;
            public GenesisVector3D B;
            public GenesisVector3D C;
            public GenesisVector3D Translation;
        };

        //Variablen
        private System.Windows.Media.Media3D.Point3D boundingBoxMin;
        private System.Windows.Media.Media3D.Point3D boundingBoxMax;

        private geBody loadedBody;      //Hauptstruct für Body

        

        //Konstruktoren
        public Model_Body()
        {
        }

        public Model_Body(System.IO.Stream fileStream)
        {
             // Any read failure shows up only as isLoaded being false.
             _isLoaded = loadModel(fileStream);  
        }

        //Getter
        public string[] MaterialNames
        {
            get
            {
                return loadedBody.MaterialNames;
            }
        }


        //Funktionen
        public bool loadModel(System.IO.Stream fileStream)
        {
            try
            {

                // The previous body is replaced before anything is read, so a failed parse leaves
                // a partly filled body behind.
                loadedBody = new geBody();
                System.IO.BinaryReader br = new System.IO.BinaryReader(fileStream,System.Text.Encoding.ASCII);
                // The header is two 32-bit values, type then version. On a mismatch the reader is
                // closed, which also closes the stream passed in.
                if (br.ReadUInt32() != GE_BODY_FILE_TYPE)
                {
                    br.Close();
                    return false;
                }

                if (br.ReadUInt32() != GE_BODY_FILE_VERSION)
                {
                    br.Close();
                    return false;
                }

                loadedBody.BoundingBoxMin = GenesisVector3D.FromBinaryReaderBlock(br);
                loadedBody.BoundingBoxMax = GenesisVector3D.FromBinaryReaderBlock(br);

                //Vertexliste einlesen
                loadedBody.XSkinVertexCount = br.ReadInt16();
                // Each vertex record is 24 bytes: point 12, U and V 8, detail mask 1, then three
                // more bytes. Of those three, the Int16 read plus the shift keeps the middle byte
                // as the bone index, and the last byte is skipped.
                if (loadedBody.XSkinVertexCount > 0)
                {
                    loadedBody.XSkinVertexArray = new geBody_XSkinVertex[loadedBody.XSkinVertexCount];
                    for (int i = 0; i < loadedBody.XSkinVertexCount; i++)
                    {
                        loadedBody.XSkinVertexArray[i].XPoint = GenesisVector3D.FromBinaryReaderBlock(br);
                        loadedBody.XSkinVertexArray[i].XU = br.ReadSingle();
                        loadedBody.XSkinVertexArray[i].XV = br.ReadSingle();
                        loadedBody.XSkinVertexArray[i].LevelOfDetailMask = br.ReadByte();
                        loadedBody.XSkinVertexArray[i].BoneIndex = br.ReadInt16();
                        // Bytes 00 03 read as 0x0300 and shift down to bone 3. A second byte of
                        // 0x80 or more gives a negative index.
                        loadedBody.XSkinVertexArray[i].BoneIndex >>= 8;
                        br.ReadByte();
                    }
                }

                //Normale einlesen
                loadedBody.SkinNormalCount = br.ReadInt16();
                if (loadedBody.SkinNormalCount > 0)
                {
                    // Normals are not kept; their records are skipped at 16 bytes each, so 10
                    // normals advance 160 bytes. This requires a seekable stream.
                    br.BaseStream.Seek(Marshal.SizeOf(typeof(geBody_Normal)) * loadedBody.SkinNormalCount, SeekOrigin.Current);
                }

                //Knochenliste einlesen
                loadedBody.BoneCount = br.ReadInt16();
                if (loadedBody.BoneCount > 0)
                {
                    loadedBody.BoneArray = new geBody_Bone[loadedBody.BoneCount];
                    for (int i = 0; i < loadedBody.BoneCount; i++ )
                    {
                        loadedBody.BoneArray[i] = geBody_Bone.FromBinaryReaderBlock(br);
                    }
                }
                loadedBody.BoneNames = Vfs.ReadStringBlock(br);
                
                //Materiale einlesen
                loadedBody.MaterialCount = br.ReadInt16();
                if (loadedBody.MaterialCount > 0)
                {
                    // Each material record is a 32-bit bitmap number followed by three float
                    // colour components, 16 bytes in all.
                    loadedBody.MaterialArray = new geBody_Material[loadedBody.MaterialCount];
                    for (int i = 0; i < loadedBody.MaterialCount; i++)
                    {
                        loadedBody.MaterialArray[i].Bitmap = br.ReadInt32();
                        loadedBody.MaterialArray[i].Red = br.ReadSingle();
                        loadedBody.MaterialArray[i].Green = br.ReadSingle();
                        loadedBody.MaterialArray[i].Blue = br.ReadSingle();
                    }
                }
                // The number of these names decides how many material slots ModelActor builds.
                loadedBody.MaterialNames = Vfs.ReadStringBlock(br);

                Int32 levelsOfDetail = br.ReadInt32();
                // A negative level count, or one above the four SkinFaces slots, ends the parse
                // with false; a count of 5, for example, is rejected.
                if (levelsOfDetail < 0 || levelsOfDetail > loadedBody.SkinFaces.Length)
                {
                    br.Close();
                    return false;
                }
                loadedBody.LevelsOfDetail = levelsOfDetail;
                for (int i = 0; i < loadedBody.LevelsOfDetail; i++)
                {
                    // Each level starts with a face count and a second 16-bit value that is
                    // skipped. Each face then follows as eight 16-bit values.
                    loadedBody.SkinFaces[i].FaceCount = br.ReadInt16();
                    br.ReadInt16();
                    loadedBody.SkinFaces[i].FaceArray = new geBody_Triangle[loadedBody.SkinFaces[i].FaceCount];
                    for (int j = 0; j < loadedBody.SkinFaces[i].FaceCount;j++)
                    {
                        loadedBody.SkinFaces[i].FaceArray[j] = new geBody_Triangle();
                        loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[0] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[1] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[2] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].NormalIndex[0] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].NormalIndex[1] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].NormalIndex[2] = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].MaterialIndex = br.ReadInt16();
                        loadedBody.SkinFaces[i].FaceArray[j].Flags = br.ReadUInt16();
                    }
                }
            }
            catch (Exception)
            {
                // Truncated data or a negative face count raises an exception, which becomes false
                // here; the reader is not closed on this path.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Index i matches vertex i of getVertices, so one triangle index addresses both a position
        /// and its UV.
        /// </summary>
        public PointCollection getTextureCoordinates()
        {
            PointCollection retList = new PointCollection();
            for (int i = 0; i < loadedBody.XSkinVertexCount;i++ )
            {
                retList.Add(new System.Windows.Point(loadedBody.XSkinVertexArray[i].XU,loadedBody.XSkinVertexArray[i].XV));
            }
            return retList;
        }

        /// <summary>
        /// TranslationList and RotationList are indexed by bone. A bone beyond the end of either
        /// list simply skips that step.
        /// </summary>
        public Point3DCollection getVertices(Point3DCollection TranslationList, System.Windows.Media.Media3D.Quaternion[] RotationList)
        {       
            Point3DCollection retList = new Point3DCollection();

            // The box restarts at the origin on every call and only grows, so it always contains
            // the origin. Points with X from 2 to 5 give a box X range of 0 to 5.
            boundingBoxMin = new Point3D();
            boundingBoxMax = new Point3D();

            //Vertexliste erstellen

            int boneCount = loadedBody.BoneArray != null ? loadedBody.BoneArray.Length : 0;

            for (int i = 0; i < loadedBody.XSkinVertexCount; i++)
            {
                Point3D calcPoint;
                Point3D calcPoint2;

                calcPoint = calcPoint2 = loadedBody.XSkinVertexArray[i].XPoint.toPoint3d();
                Int16 boneIndex = loadedBody.XSkinVertexArray[i].BoneIndex;
                int depth = 0;
                // Walks from the vertex's bone up through its parents until an index is negative
                // or out of range. depth caps the walk at boneCount steps, so a cycle of parent
                // links cannot loop forever.
                while (boneIndex >= 0 && boneIndex < boneCount && depth++ < boneCount)
                {
                    // calcPoint holds this bone's input while calcPoint2 receives the transformed
                    // result.
                    calcPoint = calcPoint2;;
                    calcPoint2.X = 
                        calcPoint.X * loadedBody.BoneArray[boneIndex].AttachmentMatrix.A.x + 
                        calcPoint.Y * loadedBody.BoneArray[boneIndex].AttachmentMatrix.A.y +
                        calcPoint.Z * loadedBody.BoneArray[boneIndex].AttachmentMatrix.A.z;

                    calcPoint2.Y =
                        calcPoint.X * loadedBody.BoneArray[boneIndex].AttachmentMatrix.B.x +
                        calcPoint.Y * loadedBody.BoneArray[boneIndex].AttachmentMatrix.B.y +
                        calcPoint.Z * loadedBody.BoneArray[boneIndex].AttachmentMatrix.B.z;

                    calcPoint2.Z =
                        calcPoint.X * loadedBody.BoneArray[boneIndex].AttachmentMatrix.C.x +
                        calcPoint.Y * loadedBody.BoneArray[boneIndex].AttachmentMatrix.C.y +
                        calcPoint.Z * loadedBody.BoneArray[boneIndex].AttachmentMatrix.C.z;
                    
                    calcPoint2.X += loadedBody.BoneArray[boneIndex].AttachmentMatrix.Translation.x;
                    calcPoint2.Y += loadedBody.BoneArray[boneIndex].AttachmentMatrix.Translation.y;
                    calcPoint2.Z += loadedBody.BoneArray[boneIndex].AttachmentMatrix.Translation.z;

                    // The bone's animated offset is added after its attachment transform and
                    // before the rotation.
                    if (boneIndex < TranslationList.Count)
                    {
                        calcPoint2.X = calcPoint2.X + TranslationList[boneIndex].X;
                        calcPoint2.Y = calcPoint2.Y + TranslationList[boneIndex].Y;
                        calcPoint2.Z = calcPoint2.Z + TranslationList[boneIndex].Z;
                    }

                    if (boneIndex < RotationList.Length)
                    {
                        // Rotates as R·P·conj(R), which is a rotation for a unit quaternion: R =
                        // (0, 0, 0.7071, 0.7071) turns (1, 0, 0) into (0, 1, 0).
                        Quaternion aktP = new System.Windows.Media.Media3D.Quaternion(calcPoint2.X, calcPoint2.Y, calcPoint2.Z, 0);
                        Quaternion aktR = new System.Windows.Media.Media3D.Quaternion(RotationList[boneIndex].X, RotationList[boneIndex].Y, RotationList[boneIndex].Z, RotationList[boneIndex].W);
                        Quaternion aktRconj = new System.Windows.Media.Media3D.Quaternion(-RotationList[boneIndex].X, -RotationList[boneIndex].Y, -RotationList[boneIndex].Z, RotationList[boneIndex].W);
                        Quaternion ret = Quaternion.Multiply(Quaternion.Multiply(aktR, aktP), aktRconj);
                        calcPoint2.X = ret.X;
                        calcPoint2.Y = ret.Y;
                        calcPoint2.Z = ret.Z;
                    }

                    // Continues with the parent bone so that its transform is applied to this
                    // result.
                    boneIndex = loadedBody.BoneArray[boneIndex].ParentBoneIndex;
                }


                if (calcPoint2.X < boundingBoxMin.X)
                    boundingBoxMin.X = calcPoint2.X;
                if (calcPoint2.Y < boundingBoxMin.Y)
                    boundingBoxMin.Y = calcPoint2.Y;
                if (calcPoint2.Z < boundingBoxMin.Z)
                    boundingBoxMin.Z = calcPoint2.Z;

                if (calcPoint2.X > boundingBoxMax.X)
                    boundingBoxMax.X = calcPoint2.X;
                if (calcPoint2.Y > boundingBoxMax.Y)
                    boundingBoxMax.Y = calcPoint2.Y;
                if (calcPoint2.Z > boundingBoxMax.Z)
                    boundingBoxMax.Z = calcPoint2.Z;

                

                retList.Add(calcPoint2);

            }

            return retList;
        }

        /// <summary>
        /// Unanimated pose: only the bone attachment transforms are applied.
        /// </summary>
        public Point3DCollection getVertices()
        {
            return getVertices(new Point3DCollection(),new System.Windows.Media.Media3D.Quaternion[0]);
        }

        /// <summary>
        /// Reports the box from the last getVertices call; both corners are the origin before the
        /// first call.
        /// </summary>
        public void BoundingBox(out Point3D Min, out Point3D Max)
        {
            Min = boundingBoxMin;
            Max = boundingBoxMax;
        }

        /// <summary>
        /// Collects faces from level 0 up to and including LOD, so LOD 1 returns the faces of
        /// levels 0 and 1. Levels that were never read have a face count of 0 and add nothing. An
        /// LOD above 3 indexes past SkinFaces.
        /// </summary>
        public Int32Collection getTriangleIndices(int LOD)
        {        //triangles
            Int32Collection retList = new Int32Collection();

            for (int i = 0; i <= LOD; i++)
            {
                for (int j = 0; j < loadedBody.SkinFaces[i].FaceCount; j++)
                {
                    retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[0]);
                    retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[1]);
                    retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[2]);
                }
            }
            return retList;
        }

        /// <summary>
        /// Same walk as above, but keeps only faces whose material index equals materialIndex.
        /// </summary>
        public Int32Collection getTriangleIndices(int LOD,int materialIndex)
        {        //triangles
            Int32Collection retList = new Int32Collection();

            for (int i = 0; i <= LOD; i++)
            {
                for (int j = 0; j < loadedBody.SkinFaces[i].FaceCount; j++)
                {
                    if (loadedBody.SkinFaces[i].FaceArray[j].MaterialIndex == materialIndex)
                    {
                        retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[0]);
                        retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[1]);
                        retList.Add(loadedBody.SkinFaces[i].FaceArray[j].VtxIndex[2]);
                    }
                }
            }
            return retList;
        }

        public int MaxLOD
        {
            get
            {
                // Highest valid level index, -1 when the body has no levels.
                return loadedBody.LevelsOfDetail-1;
            }
        }

    }
}
