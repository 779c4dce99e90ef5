namespace NeocronSuite.Contracts.Ui.Representations
{
    /// <summary>
    /// A tab of the host's ribbon, as the plugins get it to add buttons to.
    /// </summary>
    public interface IRibbonTabRepresentation
    {
        string Header { get; }
    }
}
