using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NeocronSuite.Plugins.ContentEditor.ActorViewer;
using Xunit;

namespace NeocronSuite.Tests
{
    /// <summary>
    /// The actor viewer's archive, bitmap and motion readers. Only code that uses no WPF type at
    /// run time runs here; members the viewer keeps to itself are reached by reflection.
    /// </summary>
    public class ActorViewerTests
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// An actor archive ('VF00' header, 'DT01' directory tree) is read by Vfs, nested
        /// entries by their full path.
        /// </summary>
        [Fact]
        public void ActorArchiveIsReadByVfs()
        {
            var archive = new Vfs(Archive(Encoding.ASCII.GetBytes("GEOM"), writer =>
            {
                Entry(writer, "Body");
                Entry(writer, "Geometry", 4, 24); End(writer); End(writer);
                End(writer);
            }));

            Assert.True(archive.isReady);
            Assert.Equal("GEOM", Text(archive.Open("/Body/Geometry")));
            Assert.Null(archive.Open("/Geometry"));
        }

        /// <summary>
        /// An archive saved and read again keeps its tree: folders of the same name under other
        /// parents stay apart, and names with spaces and hyphens are kept.
        /// </summary>
        [Fact]
        public void SavedArchiveKeepsItsTree()
        {
            var archive = new Vfs(Archive(Encoding.ASCII.GetBytes("AAAACCCCBBBB"), writer =>
            {
                Entry(writer, "");
                Entry(writer, "A");
                Entry(writer, "Data", 4, 24); End(writer);
                End(writer);
                Entry(writer, "B");
                Entry(writer, "A");
                Entry(writer, "Other", 4, 28); End(writer);
                Entry(writer, "my file-1", 4, 32); End(writer);
                End(writer); End(writer); End(writer); End(writer);
            }));
            var saved = new MemoryStream();

            archive.Save(saved);
            var reread = new Vfs(saved);

            Assert.Equal("AAAA", Text(reread.Open("/A/Data")));
            Assert.Equal("CCCC", Text(reread.Open("/B/A/Other")));
            Assert.Equal("BBBB", Text(reread.Open("/B/A/my file-1")));
            Assert.Null(reread.Open("/A/Other"));
            Assert.Null(reread.Open("/B/A/Data"));
        }

        /// <summary>
        /// A hundred thousand entries side by side are read without running out of stack.
        /// </summary>
        [Fact]
        public void ArchiveWithManyEntriesIsRead()
        {
            var archive = new Vfs(Archive(new byte[0], writer =>
            {
                Entry(writer, "");
                for (int i = 0; i < 100000; i++)
                {
                    Entry(writer, "e" + i); End(writer);
                }
                End(writer); End(writer);
            }));

            Assert.True(archive.isReady);
            Assert.NotNull(archive.Open("/e99999"));
        }

        /// <summary>
        /// A negative shift of the pixel format table shifts left: the 5-bit blue of 555 and the
        /// gray channels fill the top of their byte.
        /// </summary>
        [Fact]
        public void NegativePixelShiftShiftsLeft()
        {
            var formats = new ModelMaterial().gePixelFormat_Operations_Array_Def;
            byte r, g, b, a;

            formats[(int)ModelMaterial.gePixelFormat.GE_PIXELFORMAT_16BIT_555_RGB].getRGBA(new byte[] { 0x00, 0x1F }, 0, out r, out g, out b, out a);
            Assert.Equal(252, b);
            formats[(int)ModelMaterial.gePixelFormat.GE_PIXELFORMAT_8BIT_GRAY].getRGBA(new byte[] { 0x20 }, 0, out r, out g, out b, out a);
            Assert.Equal(new byte[] { 131, 64, 131 }, new[] { r, g, b });
        }

        /// <summary>
        /// Each mip level of a Genesis bitmap is read at its own size, so the 1x1 level 2 of a 4x4
        /// bitmap comes out as its one pixel.
        /// </summary>
        [Fact]
        public void BitmapMipsAreReadAtTheirSize()
        {
            var material = new ModelMaterial(Bitmap(new byte[1 + 48], new byte[] { 0x01 }.Concat(new byte[12]).ToArray(), new byte[] { 0x02, 10, 20, 30 }));

            Assert.Equal(new byte[] { 30, 20, 10, 255 }, Pixels(material, 2));
        }

        /// <summary>
        /// A compressed or Paeth-filtered mip is not decoded as raw pixels; the bitmap is left empty.
        /// </summary>
        [Fact]
        public void CompressedOrFilteredMipIsNotDecoded()
        {
            foreach (byte flag in new byte[] { 0x10, 0x20 })
                Assert.Empty(Pixels(new ModelMaterial(Bitmap(new byte[] { flag }.Concat(new byte[48]).ToArray())), 0));
        }

        /// <summary>
        /// Between a key at time 0 and the next one, the key at time 0 is the earlier key.
        /// </summary>
        [Fact]
        public void KeyAtTimeZeroIsTheEarlierKey()
        {
            Assert.Equal(new[] { 0, 1, 0, 1 }, CachedKeys(0.5f));
        }

        /// <summary>
        /// Past the last key, the last key is both the earlier and the later key, so it is held.
        /// </summary>
        [Fact]
        public void LastKeyIsHeldPastTheEnd()
        {
            Assert.Equal(new[] { 1, 1, 1, 1 }, CachedKeys(2f));
        }

        /// <summary>
        /// A 'VF00' archive: header, the data at offset 24, then the 'DT01' directory that tree
        /// writes.
        /// </summary>
        private static MemoryStream Archive(byte[] data, Action<BinaryWriter> tree)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream, Encoding.ASCII);
            writer.Write(0x30304656u); writer.Write(0); writer.Write(0u); writer.Write(24 + data.Length); writer.Write(data.Length); writer.Write(0);
            writer.Write(data);
            writer.Write(0x31305444u); writer.Write(0);
            tree(writer);
            return stream;
        }

        /// <summary>
        /// A directory entry; its children, then End, follow it.
        /// </summary>
        private static void Entry(BinaryWriter writer, string name, int size = 0, int offset = 0)
        {
            writer.Write(0u); writer.Write(name.Length + 1); writer.Write(Encoding.ASCII.GetBytes(name + "\0"));
            writer.Write(0ul); writer.Write(0u); writer.Write(size); writer.Write(offset); writer.Write(0);
        }

        private static void End(BinaryWriter writer) => writer.Write(0xFFFFFFFFu);

        private static string Text(Stream stream) => Encoding.ASCII.GetString(((MemoryStream)stream).ToArray());

        /// <summary>
        /// A 4x4 Genesis bitmap of 24-bit R,G,B pixels with mips up to level 2, followed by the
        /// mip records: a byte with the level in its low and the flags in its high nibble, then
        /// the pixels.
        /// </summary>
        private static MemoryStream Bitmap(params byte[][] records)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("GeBm")); writer.Write(new byte[] { 0x40, 0, 9, 0x20 }); writer.Write((short)4); writer.Write((short)4);
            foreach (var record in records)
                writer.Write(record);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The material's B,G,R,A pixels of a mip level.
        /// </summary>
        private static byte[] Pixels(ModelMaterial material, int mip)
        {
            return (byte[])typeof(ModelMaterial).GetMethod("imageDataBGRA", Members).Invoke(material, new object[] { mip });
        }

        /// <summary>
        /// Poses an actor at time whose one motion has one path with translation and rotation keys
        /// at times 0 and 1; gives the keys cached for it: translation earlier and later, then
        /// rotation earlier and later.
        /// </summary>
        private static int[] CachedKeys(float time)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // 'MTNB', size tag, no name, leaf node, one path with no names.
            writer.Write(0x424E544Du); writer.Write(0xF0u); writer.Write((short)0); writer.Write((byte)0); writer.Write((byte)2);
            writer.Write(1); writer.Write(0); writer.Write(0u);
            // Path version 0x1001 with a translation and a rotation chunk: property word, count,
            // times, then the vectors or W,X,Y,Z quaternions.
            writer.Write(0x10010003);
            writer.Write(8 + 2 * 16); writer.Write(0u); writer.Write(2);
            foreach (var value in new float[] { 0, 1, 1, 2, 3, 4, 5, 6 })
                writer.Write(value);
            writer.Write(8 + 2 * 20); writer.Write(0u); writer.Write(2);
            foreach (var value in new float[] { 0, 1, 1, 0, 0, 0, 0, 1, 0, 0 })
                writer.Write(value);
            stream.Position = 0;
            var motion = Activator.CreateInstance(typeof(Vfs).Assembly.GetType("NeocronSuite.Plugins.ContentEditor.ActorViewer.ModelMotion"), stream, 1);
            var actor = new ModelActor { hasMotion = true };
            typeof(ModelActor).GetField("actorMotion", Members).SetValue(actor, motion);

            actor.AnimationTime = time;

            var path = ((Array)Field(((Array)Field(motion, "loadedMotions")).GetValue(0), "Leaf", "PathArray")).GetValue(0);
            return new[] { "Translation", "Rotation" }.SelectMany(channel => new[] { (int)Field(path, channel, "LastKey1"), (int)Field(path, channel, "LastKey2") }).ToArray();
        }

        private static object Field(object value, params string[] names)
        {
            foreach (var name in names)
                value = value.GetType().GetField(name, Members).GetValue(value);
            return value;
        }
    }
}
