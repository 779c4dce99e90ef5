using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.VirtualFileSystemExplorer;

public class Probe
{
    private readonly ITestOutputHelper _o;
    public Probe(ITestOutputHelper o) { _o = o; }

    [Fact]
    public void TypeLoad()
    {
        _o.WriteLine(Run(() => typeof(VirtualFileSystemExplorerPlugin).TypeHandle.Value));
        _o.WriteLine(Run(() => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(VirtualFileSystemExplorerPlugin))));
        _o.WriteLine(Run(() => typeof(NeocronSuite.Contracts.INeocronSuitePlugin).TypeHandle.Value));
        _o.WriteLine(Run(() => typeof(NeocronSuite.Plugins.VirtualFileSystemExplorer.Services.VirtualFileSystemService).TypeHandle.Value));
        _o.WriteLine(Run(() => new NeocronSuite.Plugins.MemberShip.ViewModel.MainViewModel()));
    }

    static string Run(Func<object> f) { try { return f()?.ToString(); } catch (Exception e) { return e.GetType()+e.Message+e.StackTrace; } }
}
