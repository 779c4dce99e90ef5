// Stand-in for the game data library Neocron.Pegasus (not to be had): a namespace that the suite imports but calls nothing from.
namespace Neocron.Pegasus.Media.UserInterface.Xaml
{
    internal static class Imported { }
}
