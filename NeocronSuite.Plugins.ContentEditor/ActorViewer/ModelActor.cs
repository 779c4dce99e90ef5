/*
 * Loads an actor from a virtual file system archive. It reads the header for a motion count,
 * builds the body geometry from the nested Body archive, builds one material per material name
 * from that archive's Bitmaps directory, and then reads the motions. Setting AnimationTime caches,
 * for every motion path, the keyframe pair around that time. ModelVertices then interpolates those
 * pairs and hands per-path translations and rotations to the body to pose its vertices, which also
 * refreshes the bounding box that getModelMiddlePoint and getBoundingBox read. Edits go back into
 * the held archive through saveMaterial; save and GetActorData write the archive out.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Media.Media3D;
using System.Windows.Media;

namespace NeocronSuite.Plugins.ContentEditor.ActorViewer
{
    /// <summary>
    /// Holds one actor: the parsed body, motion set and materials, plus the archive they came from.
    /// The parsed parts are only usable after a load call has returned true.
    /// </summary>
    public class ModelActor
    {
        

        private Model_Body actorBody;           //Geometry
        private ModelMotion actorMotion;   //Motions
        private ModelMaterial[] actorMaterials;        //Materials

        /// <summary>
        /// Highest level of detail whose triangles ModelTriangleIndices returns. It starts at 0 and
        /// the ModelLOD setter keeps it in the range 0..MaxLOD.
        /// </summary>
        private int _modelLOD;

        /// <summary>
        /// Archive the actor was read from. saveMaterial writes into it, and save and GetActorData
        /// serialize it, so all of them depend on a prior load.
        /// </summary>
        private Vfs _actorVFS;

        /// <summary>
        /// Set to true only at the very end of a successful load; every early return leaves it
        /// unchanged.
        /// </summary>
        public bool isLoaded;
        public bool hasMotion;

        /// <summary>
        /// Filled by loadActorHeader; load reads the Motions entry only when this is positive.
        /// </summary>
        public int MotionCount;     
        /// <summary>
        /// Number of material slots; assigned only when the body names at least one material.
        /// </summary>
        public int MaterialCount;

        /// <summary>
        /// Time last stored through AnimationTime and used as the interpolation point in
        /// ModelVertices.
        /// </summary>
        float animationTime;


        //Konstruktoren
        public ModelActor(Vfs actorFileStream)          //von vfs laden
        {
            // The result of load is dropped here, so callers must check isLoaded to see whether
            // construction succeeded.
            load(actorFileStream);
        }

        public ModelActor()                             //leerer actor
        {
            isLoaded = false;
            hasMotion = false;
        }

        //private functions
        private bool load()
        {
            // The header is read first because it sets MotionCount, which decides further down
            // whether motions are read. A missing or mismatching header ends the load before
            // anything else is parsed.
            if (!loadActorHeader(_actorVFS.Open("/Header")))  //header
            {
                return false;
            }

            //Body
            Stream bodyStream = _actorVFS.Open("/Body");
            // The Body entry is itself an archive that holds the Geometry entry and the Bitmaps
            // directory.
            if (bodyStream == null || !bodyStream.CanRead)
            {
                return false;
            }

            //bodystream wird als Vfs aufgemacht
            actorBody = new Model_Body(new Vfs(bodyStream).Open("/Geometry"));//geometry
            // The geometry parser reports failure through isLoaded instead of throwing, so this
            // check is the only guard before actorBody is used below.
            if (!actorBody.isLoaded)
            {
                Console.WriteLine("Invalid Geomtry file");
                return false;
            }

            //materials
            Vfs BodyVFS = new Vfs(bodyStream);
            // A second archive view over the same body stream is opened for the materials.
            if (!BodyVFS.isReady)
            {
                Console.WriteLine("Invalid Body file");
                return false;
            }

            Stream bitmapStream = BodyVFS.Open("/Bitmaps");
            // The Bitmaps directory must be readable even when the body names no materials;
            // otherwise the whole load fails.
            if ((bitmapStream == null) || !bitmapStream.CanRead)
            {
                Console.WriteLine("Actor : Could not load directory Bitmaps");
                return false;
            }

            // With no material names, actorMaterials and MaterialCount keep whatever values they
            // had.
            if (actorBody.MaterialNames.Length > 0)
            {
                actorMaterials = new ModelMaterial[actorBody.MaterialNames.Length];
                for (int i = 0; i < actorBody.MaterialNames.Length; i++)
                {
                    // Bitmap entries are named by the material's position, so the third material
                    // name is read from /Bitmaps/2.
                    Stream actualMaterialStream = BodyVFS.Open("/Bitmaps/" + i.ToString());
                    actorMaterials[i] = new ModelMaterial(actualMaterialStream);

                    // A missing entry is only logged. The material object is still built from the
                    // null stream, so slot indices keep matching the material names.
                    if (actualMaterialStream == null)
                        Console.WriteLine("Actor : Could not load Material " + actorBody.MaterialNames[i]);
                }

                MaterialCount = actorBody.MaterialNames.Length;
            }


            //Motions
            hasMotion = false;
            // hasMotion was cleared just above, so a motion set that fails to load leaves the
            // actor loaded but static.
            if (MotionCount > 0)
            {
                actorMotion = new ModelMotion(_actorVFS.Open("/Motions"), MotionCount);
                if (actorMotion.isLoaded)
                {
                    hasMotion = true;
                }
            }

            isLoaded = true;
            return true;
        }

        //file functions
        public bool load(string filename)                 //von maxfile laden (normale datei)
        {
            // The opened archive is kept even when parsing fails, so save still has something to
            // write.
            _actorVFS = new Vfs(filename,FileMode.Open);
            return load();
        }

        public bool load(Vfs actorFileStream)
        {
            _actorVFS = actorFileStream;
            return load();
        }

        

        public bool save(string vfsFilename)   //zurück in vfs speichern als neue datei
        {
            // Writes the whole held archive, including changes made by saveMaterial, under a new
            // name. It returns false only when no archive has ever been assigned.
            if (_actorVFS == null) return false;
            _actorVFS.Save(vfsFilename);
            return true;           
        }

        public bool save()
        {
            if (_actorVFS == null) return false;
            _actorVFS.Save();
            return true;           
        }

        /// <summary>
        /// Reads the actor header: an unsigned magic value, version 241, one 32-bit integer that is
        /// ignored, then the motion count. Any mismatch returns false and leaves MotionCount as it
        /// was.
        /// </summary>
        private bool loadActorHeader(System.IO.Stream headerStream)
        {
            if (headerStream == null)
            {
                return false;
            }

            BinaryReader br = new BinaryReader(headerStream);


            if (br.ReadUInt32() != 1381253953)
            {
                return (false);
            }

            if (br.ReadUInt32() != 241)
            {
                return (false);
            }

            br.ReadInt32();
            MotionCount = br.ReadInt32();

            return (true);
        }

        public ModelMaterial[] getMaterials()
        {
            return actorMaterials;
        }

        /// <summary>
        /// Serializes the held archive into memory and returns its bytes. Any exception, including
        /// the one raised when no archive has been loaded, makes it return null instead.
        /// </summary>
        public byte[] GetActorData()
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                _actorVFS.Save(ms);
                byte[] ret = ms.ToArray();
                ms.Close();
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool saveActorHeader(System.IO.Stream headerStream)
        {
            if (headerStream == null)
            {
                return false;
            }

            BinaryWriter bw = new BinaryWriter(headerStream);

            bw.Write(1381253953u);

            bw.Write(241u);
            bw.Write(1);
            bw.Write(MotionCount);

            return (true);
        }

        //getter / setter

        public int ModelLOD
        {
            get
            {
                return _modelLOD;
            }
            set
            {
                // Clamps into 0..MaxLOD and needs a loaded body. With 3 levels MaxLOD is 2, so 5
                // becomes 2 and -1 becomes 0. With no levels MaxLOD is -1, so every non-negative
                // value becomes -1 and the triangle queries return nothing.
                if (value > actorBody.MaxLOD)
                {
                    _modelLOD = actorBody.MaxLOD;
                }
                else if (value < 0)
                {
                    _modelLOD = 0;
                }
                else
                {
                    _modelLOD = value;
                }
            }
        }

        /// <summary>
        /// Setting this property is what refreshes the cached key pairs. ModelVertices always works
        /// from the pairs cached by the last set.
        /// </summary>
        public float AnimationTime 
        { 
            get
                {
                    return animationTime;
                }
            // For each path of motion 0, finds the nearest translation key at or before the time
            // and the nearest strictly after it, then the same for rotation keys. The results are
            // cached in LastKey1/LastKey2 for ModelVertices. Without motion, the time is forced to
            // 0.
            set
                {
                    if (hasMotion)
                    {

                        animationTime = value;
                        
                        for (int i = 0; i < actorMotion.loadedMotions[0].Leaf.PathCount; i++)
                        {
                            // The chained assignments reset the cached fields as well as the
                            // locals. A path without a key list therefore ends with both indices
                            // at -1 and times 0 and MaxValue.
                            float keyTMax = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1Time = 0;
                            float keyTMin = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2Time = float.MaxValue;
                            Int32 keyVMax = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1 = -1;
                            Int32 keyVMin = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2 = -1;
                            if (actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList != null)
                            {
                                for (int j = 0; j < actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList.Count; j++)
                                {
                                    ModelMotion.geVKFrame aktKeyframe = (ModelMotion.geVKFrame)actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList[j];
                                    // Picks the latest key not after the time; because the test is
                                    // >=, a later key with an equal time replaces an earlier one.
                                    // With keys at 0, 2 and 4 and time 3, the key at 2 becomes the
                                    // first key and the key at 4 the second.
                                    if (aktKeyframe.Time >= keyTMax && aktKeyframe.Time <= animationTime)
                                    {
                                        keyTMax = aktKeyframe.Time;
                                        keyVMax = j;
                                    }
                                    if (aktKeyframe.Time < keyTMin && aktKeyframe.Time > animationTime)
                                    {
                                        keyTMin = aktKeyframe.Time;
                                        keyVMin = j;
                                    }
                                }
                                if (keyVMin == -1)
                                {
                                    keyTMin = keyTMax;
                                    keyVMin = keyVMax;
                                }

                                // When no key follows the time, the earlier key is cached as both,
                                // so the last key is held.
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1Time = keyTMax;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2Time = keyTMin;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1 = keyVMax;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2 = keyVMin;
                            }

                            keyTMax = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1Time = 0;
                            keyTMin = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2Time = float.MaxValue;
                            keyVMax = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1 = -1;
                            keyVMin = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2 = -1;

                            if (actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList != null)
                            {
                                for (int j = 0; j < actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList.Count; j++)
                                {
                                    ModelMotion.QKeyframe aktKeyframe = (ModelMotion.QKeyframe)actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList[j];
                                    if (aktKeyframe.Time >= keyTMax && aktKeyframe.Time <= animationTime)
                                    {
                                        keyTMax = aktKeyframe.Time;
                                        keyVMax = j;
                                    }
                                    if (aktKeyframe.Time < keyTMin && aktKeyframe.Time > animationTime)
                                    {
                                        keyTMin = aktKeyframe.Time;
                                        keyVMin = j;
                                    }
                                }

                                if (keyVMin == -1)
                                {
                                    keyTMin = keyTMax;
                                    keyVMin = keyVMax;
                                }

                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1Time = keyTMax;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2Time = keyTMin;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1 = keyVMax;
                                actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2 = keyVMin;

                            }
                        }
                    }
                    else
                    {
                        animationTime = 0;
                    }
               }
        }

        /// <summary>
        /// Interpolates each motion path linearly between its cached key pair and passes the
        /// results to the body. The results are indexed by path, and getVertices reads them by bone
        /// index, so path i drives bone i.
        /// </summary>
        public Point3DCollection ModelVertices
        {
            get
            {   //verticies
                Point3DCollection retList;
                System.Windows.Media.Media3D.Quaternion[] QList;
                if (hasMotion)
                {
                    // Pre-filled with one origin point per path so that entries can be assigned by
                    // index below.
                    retList = new Point3DCollection(actorMotion.loadedMotions[0].Leaf.PathCount);
                    for (int i = 0; i < actorMotion.loadedMotions[0].Leaf.PathCount; i++)
                    {
                        retList.Add(new Point3D());
                    }

                    for (int i = 0; i < actorMotion.loadedMotions[0].Leaf.PathCount; i++)
                    {
                        float TmaxTime = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1Time;
                        float TminTime = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2Time;

                        ModelMotion.geVKFrame TmaxFrame;
                        ModelMotion.geVKFrame TminFrame;

                        Int32 TmaxIndex = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey1;
                        Int32 TminIndex = actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.LastKey2;

                        Point3D TresultPoint = new Point3D();
                        TresultPoint.X = 0;
                        TresultPoint.Y = 0;
                        TresultPoint.Z = 0;

                        // A missing earlier key (time before the first key, or no keys) is
                        // replaced by a zero vector at time 0, so the position blends from the
                        // origin toward the first key.
                        if ( TmaxIndex != -1 && actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList != null)
                        {
                            TmaxFrame = (ModelMotion.geVKFrame) actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList[TmaxIndex];
                        }
                        else
                        {
                            TmaxFrame = new ModelMotion.geVKFrame();
                            TmaxFrame.Time = 0;
                            TmaxFrame.V.x = 0;
                            TmaxFrame.V.y = 0;
                            TmaxFrame.V.z = 0;
                        }

                        if (TminIndex != -1 && actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList != null)
                        {
                            TminFrame = (ModelMotion.geVKFrame)actorMotion.loadedMotions[0].Leaf.PathArray[i].Translation.KeyList[TminIndex];
                        }
                        else
                        {
                            TminFrame = new ModelMotion.geVKFrame();
                            TminFrame.Time = 0;
                            TminFrame.V.x = 0;
                            TminFrame.V.y = 0;
                            TminFrame.V.z = 0;
                        }

                        // Fraction of the way between the two keys: keys at 2 and 4 with time 3
                        // give 0.5. When the last key is held, both times are equal, so time 4
                        // gives 0/0 (NaN) and time 5 gives infinity. Both become 0, so the earlier
                        // key's value is used.
                        float itime = (animationTime - TmaxTime) / (TminTime - TmaxTime);

                        if (Single.IsNaN(itime)) 
                            itime = 0;
                        if (Single.IsInfinity(itime)) 
                            itime = 0;

                        // Component-wise linear blend: a fraction of 0.5 between x = 2 and x = 6
                        // gives 4.
                        TresultPoint.X = itime * (TminFrame.V.x - TmaxFrame.V.x) + TmaxFrame.V.x;
                        TresultPoint.Y = itime * (TminFrame.V.y - TmaxFrame.V.y) + TmaxFrame.V.y;
                        TresultPoint.Z = itime * (TminFrame.V.z - TmaxFrame.V.z) + TmaxFrame.V.z;

                        retList[i] = TresultPoint;

                    }

                    // Entries whose path lacks a usable key pair are never assigned and keep the
                    // default Quaternion value.
                    QList = new System.Windows.Media.Media3D.Quaternion[actorMotion.loadedMotions[0].Leaf.PathCount];

                    for (int i = 0; i < actorMotion.loadedMotions[0].Leaf.PathCount;i++ )
                    {
                        float RmaxTime = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1Time;
                        float RminTime = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2Time;

                        ModelMotion.QKeyframe RmaxFrame;
                        ModelMotion.QKeyframe RminFrame;

                        Int32 RmaxIndex = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey1;
                        Int32 RminIndex = actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.LastKey2;

                        System.Windows.Media.Media3D.Quaternion QresultPoint = new System.Windows.Media.Media3D.Quaternion();

                        // A rotation is produced only when both cached keys exist; unlike
                        // translation, there is no zero-key fallback.
                        if (RmaxIndex != -1 && actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList != null)
                        {
                            RmaxFrame = (ModelMotion.QKeyframe)actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList[RmaxIndex];
                
                            if (RminIndex != -1 && actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList != null)
                            {
                                RminFrame = (ModelMotion.QKeyframe)actorMotion.loadedMotions[0].Leaf.PathArray[i].Rotation.KeyList[RminIndex];

                                // Same fraction and the same NaN and infinity handling as for
                                // translation.
                                float itime = (animationTime - RmaxTime) / (RminTime - RmaxTime);

                                if (Single.IsNaN(itime)) 
                                    itime = 0;
                                if (Single.IsInfinity(itime)) 
                                    itime = 0;

                                // Each component is blended separately, and the result is passed
                                // on without renormalizing.
                                QresultPoint.X = itime * (RminFrame.Q.X - RmaxFrame.Q.X) + RmaxFrame.Q.X;
                                QresultPoint.Y = itime * (RminFrame.Q.Y - RmaxFrame.Q.Y) + RmaxFrame.Q.Y;
                                QresultPoint.Z = itime * (RminFrame.Q.Z - RmaxFrame.Q.Z) + RmaxFrame.Q.Z;
                                QresultPoint.W = itime * (RminFrame.Q.W - RmaxFrame.Q.W) + RmaxFrame.Q.W;

                                QList[i] = QresultPoint;

                            }
                        }

                    }

                }
                else
                {
                    // Without motion the body receives empty lists, so the vertices are placed by
                    // the bone attachment transforms alone.
                    retList = new Point3DCollection();
                    QList = new System.Windows.Media.Media3D.Quaternion[0];
                }




                // This call also recomputes the body's bounding box as a side effect.
                return actorBody.getVertices(retList, QList);
            }

        }

        /// <summary>
        /// A requested mip level above the material's maximum is lowered to that maximum. index
        /// must address a slot of a loaded material array.
        /// </summary>
        public Brush getMaterial(int index, int mip)
        {
            if (mip > actorMaterials[index].getMaxMip())
                mip = actorMaterials[index].getMaxMip();

            return actorMaterials[index].getImageBrush(mip);
        }

        public Brush getMaterial(int index)
        {
            // Requests level 10, which the clamp above turns into the material's highest level
            // when it has fewer levels.
            return getMaterial(index, 10);
        }

        /// <summary>
        /// Replaces only the in-memory slot; the archive is left unchanged.
        /// </summary>
        public bool setMaterial(ModelMaterial newMat,int index)
        {
            if (actorMaterials == null)
                return false;
            if (index >= actorMaterials.Length)
                return false;
            actorMaterials[index] = newMat;

            return true;
        }

        /// <summary>
        /// Stores a new bitmap stream in the body archive and then writes that archive back as the
        /// outer /Body entry. The in-memory material slot is not changed; setMaterial does that.
        /// </summary>
        public bool saveMaterial(Stream newMat,int index)
        {
            if (_actorVFS == null) 
                return false;

            if (actorMaterials == null)
                return false;

            if (index >= actorMaterials.Length)
                return false;

            Stream bodyStream = _actorVFS.Open("/Body");
            if (!bodyStream.CanRead)
            {
                return false;
            }

            //materials
            Vfs BodyVFS = new Vfs(bodyStream);

            if (!BodyVFS.Open("/Bitmaps").CanRead)
            {
                return false;
            }

            Stream bitmapStream = BodyVFS.Open("/Bitmaps/" + index.ToString());

            // The source stream is rewound so that all of it is stored even if the caller left it
            // positioned at its end.
            newMat.Seek(0, SeekOrigin.Begin);

            BodyVFS.SaveFile("/Bitmaps/" + index.ToString(), newMat);

            // The modified body archive is serialized to memory and rewound, then stored as the
            // new /Body entry of the outer archive.
            MemoryStream ms = new MemoryStream();

            BodyVFS.Save(ms);

            ms.Seek(0, SeekOrigin.Begin);

            _actorVFS.SaveFile("/Body", ms);

            return true;
        }

        /// <summary>
        /// Center of the bounding box from the last vertex computation: min (0,0,0) and max (2,4,6)
        /// give (1,2,3). Before any vertices have been computed, both corners are the origin, so
        /// the result is the origin.
        /// </summary>
        public Point3D getModelMiddlePoint()
        {
            Point3D min, max;
            actorBody.BoundingBox(out min, out max);
            Vector3D middle = Point3D.Subtract(max, min);

            return new Point3D(
                min.X + middle.X / 2, 
                min.Y + middle.Y / 2, 
                min.Z + middle.Z / 2);
        }

        /// <summary>
        /// Returns the triangles of this material from every level, 0 through the current ModelLOD.
        /// </summary>
        public Int32Collection ModelTriangleIndices(int MaterialIndex)
        {        //triangles
            return actorBody.getTriangleIndices(_modelLOD,MaterialIndex);
        }

        /// <summary>
        /// One UV pair per skin vertex, in the same order as the points of ModelVertices.
        /// </summary>
        public PointCollection getModelTextureCoords
        {
            get
            {
                return actorBody.getTextureCoordinates();
            }
                
        }
        /// <summary>
        /// Builds a quad of two triangles in the plane z = min.Z, spanning the X and Y extent of
        /// the box. The indices 0 to 3 refer to the four corners in the order they are added.
        /// </summary>
        public void getBoundingBox(out Point3DCollection verticies, out Int32Collection triangles)
        {
            Point3D min, max;
            actorBody.BoundingBox(out min, out max);

            verticies = new Point3DCollection();
            triangles = new Int32Collection();

            //1
            verticies.Add(new Point3D(min.X, min.Y, min.Z));
            //2
            verticies.Add(new Point3D(min.X, max.Y, min.Z));
            //3
            verticies.Add(new Point3D(max.X, min.Y, min.Z));
            //4
            verticies.Add(new Point3D(max.X, max.Y, min.Z));

            //dreieck1
            triangles.Add(0);
            triangles.Add(1);
            triangles.Add(2);

            //dreieck2
            triangles.Add(3);
            triangles.Add(2);
            triangles.Add(1);
        }



    }



}
