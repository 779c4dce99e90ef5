// Stand-in for the game data library Neocron.Pegasus (not to be had): the model DTO namespace.
namespace Neocron.Pegasus.Data.ModelDto
{
    // The actor viewer imports this namespace but uses none of its types; this empty class only makes
    // the namespace exist.
    internal static class ModelDtoNamespace
    {
    }
}
