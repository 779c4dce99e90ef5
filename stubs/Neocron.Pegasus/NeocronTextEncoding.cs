// Stand-in for the game data library Neocron.Pegasus (not to be had): the text encoding of the game's files.
using System.Text;

namespace Neocron.Pegasus
{
    /// <summary>
    /// The game's files hold single-byte Windows-1252 text.
    /// </summary>
    public static class NeocronTextEncoding
    {
        public static Encoding Encoding { get; } = Encoding.GetEncoding(1252);

        public static string GetString(byte[] data) => data == null ? string.Empty : Encoding.GetString(data);

        public static byte[] GetData(string text) => Encoding.GetBytes(text ?? string.Empty);
    }
}
