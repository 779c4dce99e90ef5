using System;
using System.IO;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.DefinitionDatabase.Maps;
using Neocron.Pegasus.Game.GamePlay;
using Neocron.Pegasus.IO;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.ContentEditor.ViewModels;
using NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels;
using uneX.Hurricane;
using Xunit;

namespace NeocronSuite.Tests
{
    /// <summary>
    /// The content editors' view models take the plugin's main view model, which cannot be built
    /// without WPF; the jobs below do not use it, so null stands for it.
    /// </summary>
    [Collection(StaticsCollection.Name)]
    public class ContentEditorTests
    {
        /// <summary>
        /// A definition file of the active file system opened in the general editor, an
        /// entry added and saved back into the file.
        /// </summary>
        [Fact]
        public void DefinitionFileIsEditedAndSavedBack()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            using (new SuiteScope())
            {
                try
                {
                    var file = Path.Combine(folder, "defs", "weaponfamilies.def");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "Identifier\tIsActive\tName\r\n1\tTrue\tRifles\r\n5\tFalse\tPistols\r\n");
                    var fileSystem = new LocalVirtualFileSystem { BasePath = folder };
                    var message = new HandleContentMessage { Name = "weaponfamilies.def", ContentType = "weaponfamilies.def", FileContextMessage = new FileIoMessage { FileName = "defs/weaponfamilies.def" }, VirtualFileSystemContext = fileSystem };
                    var entries = IoC.Get<IDefinitionPoolService>().GetEntriesByMapType(typeof(WeaponFamilyMap), fileSystem);
                    var editor = new GeneralEditorViewModel(entries, message, new DefinitionService().GetDefinitionDatabaseByMap(new WeaponFamilyMap()), null);

                    editor.AddCommand.Execute(null);
                    ((WeaponFamily)editor.SelectedItem).Name = "Cannons";
                    editor.SaveCommand.Execute(null);

                    Assert.True(SuiteScope.Until(() => File.ReadAllText(file).Contains("Cannons")));
                    Assert.EndsWith("6\tTrue\tCannons\r\n", File.ReadAllText(file));
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Pool-backed editors on a folder: a table whose entries were all deleted is saved empty,
        /// and deleting an item's description when it has none does nothing.
        /// </summary>
        [Fact]
        public void PoolEditorsHandleEmptyEntries()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            using (new SuiteScope())
            {
                try
                {
                    var file = Path.Combine(folder, "defs", "weaponfamilies.def");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "Identifier\tIsActive\tName\r\n1\tTrue\tRifles\r\n");
                    File.WriteAllText(Path.Combine(folder, "defs", "items.def"), "Identifier\tIsActive\r\n1\tTrue\r\n");
                    var fileSystem = new LocalVirtualFileSystem { BasePath = folder };
                    var pool = IoC.Get<IDefinitionPoolService>();
                    var message = new HandleContentMessage { Name = "weaponfamilies.def", ContentType = "weaponfamilies.def", FileContextMessage = new FileIoMessage { FileName = "defs/weaponfamilies.def" }, VirtualFileSystemContext = fileSystem };
                    var entries = pool.GetEntriesByMapType(typeof(WeaponFamilyMap), fileSystem);
                    var editor = new GeneralEditorViewModel(entries, message, null, null) { SelectedItem = entries[0] };

                    editor.DeleteCommand.Execute(null);
                    editor.SaveCommand.Execute(null);

                    Assert.True(SuiteScope.Until(() => !File.ReadAllText(file).Contains("Rifles")));

                    var item = new ItemViewModel { VirtualFileSystem = fileSystem, Item = pool.GetEntries<Item>(fileSystem)[0] };
                    item.DeleteDescriptionCommand.Execute(null);
                    Assert.Null(item.ItemDescription);
                }
                finally
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// A failed save of a dynamic script leaves its fields and keeps it marked unsaved; the
        /// failure is reported on the message.
        /// </summary>
        [Fact]
        public void FailedScriptSaveKeepsScriptUnsaved()
        {
            using (new SuiteScope())
            {
                Statics.SessionService.Login("sample", "neocron-sample");
                var script = new DynamicScriptViewModel { Id = 999, Server = "Titan", Name = "patrol" };
                var message = new HandleContentMessage();

                script.SaveScript(message);

                Assert.Equal(PluginMessageTypeState.Failure, message.State);
                Assert.True(script.IsDirty);
                Assert.Equal(999, script.Id);
            }
        }

        /// <summary>
        /// Searching before the data has loaded (rule set still loading, NPC files not read) and
        /// saving a rule set that is still loading do nothing.
        /// </summary>
        [Fact]
        public void SearchAndSaveBeforeLoadDoNothing()
        {
            using (new SuiteScope())
            {
                var ruleSetEditor = new BalancingRulesetEditorViewModel(null);
                ruleSetEditor.OpenContent(new HandleContentMessage { Content = new byte[0] });
                ruleSetEditor.SearchTerm = "";
                ruleSetEditor.SaveCommand.Execute(null);
                Assert.Null(ruleSetEditor.RuleSet);

                var npcEditor = new NpcEditorViewModel { SearchTerm = "12" };
                npcEditor.SearchCommand.Execute(null);
                npcEditor.SearchTerm = " ";
                npcEditor.SearchCommand.Execute(null);
                Assert.Empty(npcEditor.Npcs);
            }
        }

        /// <summary>
        /// A slot added to a family of the rule set takes the smallest free slot number.
        /// </summary>
        [Fact]
        public void RuleSetSlotIsAdded()
        {
            using (new SuiteScope())
            {
                var family = new WeaponFamilyRuleSet { DamageSlotSets = { new DamageSlot { SlotId = 1 }, new DamageSlot { SlotId = 2 }, new DamageSlot { SlotId = 4 } } };
                var editor = new BalancingRulesetEditorViewModel(null) { SelectedFamilyRuleSet = family };

                editor.AddSlotCommand.Execute(null);

                Assert.Equal(new[] { 1, 2, 4, 3 }, family.DamageSlotSets.Select(slot => slot.SlotId));
            }
        }
    }
}
