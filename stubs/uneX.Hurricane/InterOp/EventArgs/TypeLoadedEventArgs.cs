// Stand-in for the maker's general library uneX.Hurricane (not to be had): event data of the type activators.
namespace uneX.Hurricane.InterOp.EventArgs
{
    /// <summary>
    /// Carries an instance that a type activator has just created.
    /// </summary>
    public class TypeLoadedEventArgs<T> : System.EventArgs
    {
        public T LoadedInstance { get; set; }
    }
}
