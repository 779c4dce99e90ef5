// Stand-in for the 32-bit proxy of the game client (not to be had): the game client's chat and command interface, printed to the console.
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Ncs32BitProxy
{
    /// <summary>
    /// Prints what the suite sends to the game client: text in the colour last set, and raw commands.
    /// </summary>
    public class NconService : NeocronSuite.NconService.INconService
    {
        private static Color _color = Color.White;

        public void SendTextMessage(string message)
        {
            Console.WriteLine($"Text [{_color.Name}]: {message}");
        }

        public Task SendTextMessageAsync(string message)
        {
            SendTextMessage(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the colour of the text messages that follow.
        /// </summary>
        public void SendTextColor(Color color)
        {
            _color = color;
            Console.WriteLine($"Text colour: {color.Name}");
        }

        public Task SendTextColorAsync(Color color)
        {
            SendTextColor(color);
            return Task.CompletedTask;
        }

        public void SendCommand(string command)
        {
            Console.WriteLine($"Command: {command}");
        }

        public Task SendCommandAsync(string command)
        {
            SendCommand(command);
            return Task.CompletedTask;
        }
    }
}
