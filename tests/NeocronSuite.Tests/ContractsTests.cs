/*
 * Checks four plugin enums, where several member names are meant to mean the same thing: names
 * within a group must share one numeric value, and separate groups must have different values. The
 * test passes each group as a space-separated string to a helper that parses every name and
 * compares the resulting integers.
 */
using System;
using System.Linq;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core.Messages;
using Xunit;

namespace NeocronSuite.Tests
{
    public class ContractsTests
    {
        /// <summary>
        /// The parts name one kind, state or action under several names; each group must be one
        /// value, and the groups must stay apart.
        /// </summary>
        [Fact]
        public void MessageNamesOfOneMeaningShareOneValue()
        {
            AssertGroups(typeof(PluginMessageType), "FileIo FileIoRequest IO", "HandleContent HandleContentRequest OpenFileContent Handle Edit",
                "Save ItContentUploadTrigger", "GetFileList", "GetActiveVfs", "Log", "Unknown");
            AssertGroups(typeof(PluginMessageTypeState), "Success Successful Done Handled Processed Closed", "Failed Failure Error",
                "None", "Handling", "HandlingFinished", "Unprocessed");
            AssertGroups(typeof(IoActionType), "Read Open", "Save Write");
            AssertGroups(typeof(LogLevel), "Error ERROR", "Warning", "Fatal", "Info", "Debug");
        }

        private static void AssertGroups(Type enumType, params string[] groups)
        {
            // Each group becomes its list of distinct integer values; a name the enum lacks makes
            // Enum.Parse throw, failing the test, so "Read Open" yields one value only if both
            // names exist and match.
            var values = groups.Select(group => group.Split(' ').Select(name => Convert.ToInt32(Enum.Parse(enumType, name))).Distinct().ToList()).ToList();
            Assert.All(values, group => Assert.Single(group));
            // One representative value per group must all differ, so two groups sharing a value
            // fail here.
            Assert.Equal(groups.Length, values.Select(group => group[0]).Distinct().Count());
        }
    }
}
