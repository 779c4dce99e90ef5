// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): namespaces that the suite imports but calls nothing from.
namespace uneX.Hurricane.Xaml.Controls
{
    internal static class Imported { }
}

namespace uneX.Hurricane.Xaml.ViewModels
{
    internal static class Imported { }
}
