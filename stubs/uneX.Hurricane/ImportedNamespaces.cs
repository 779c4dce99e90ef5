// Stand-in for the maker's general library uneX.Hurricane (not to be had): namespaces that the suite imports but calls nothing from.
namespace uneX.Hurricane.Baseclasses
{
    internal static class Imported { }
}

namespace uneX.Hurricane.CoreExtensions
{
    internal static class Imported { }
}

namespace uneX.Hurricane.Generic.Extensions
{
    internal static class Imported { }
}

namespace uneX.Hurricane.IO
{
    internal static class Imported { }
}

namespace uneX.Hurricane.InterOp.WindowsAPI
{
    internal static class Imported { }
}
