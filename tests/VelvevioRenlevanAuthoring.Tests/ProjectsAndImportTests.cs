using System;
using System.IO;
using System.Linq;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Xunit;

namespace VelvevioRenlevanAuthoring.Tests
{
    /// <summary>
    /// Rules the project and import jobs rest on: the name a text import writes its HTML under,
    /// and the choices the new-project and text-file import dialogs list.
    /// </summary>
    public class ProjectsAndImportTests
    {
        [Fact]
        public void TextImportTakesTheLowestFreeFileNameAndNoneWhenAllAreTaken()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vra-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "text00001.html"), string.Empty);
                File.WriteAllText(Path.Combine(dir, "text00003.html"), string.Empty);

                Assert.Equal("text00002.html", CommonFunctions.GetNewFileName(dir, "text{0}.html", 99999));
                // The width is that of the largest number: with 9 the one digit names run out.
                for (int i = 1; i <= 9; i++) File.WriteAllText(Path.Combine(dir, "text" + i + ".html"), string.Empty);
                Assert.Null(CommonFunctions.GetNewFileName(dir, "text{0}.html", 9));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DialogChoicesListEachEnumMemberWithItsTextAndLeaveOutZeroUnlessAsked()
        {
            var importTypes = ComboBoxItem.CreateItemCollectionByEnum(typeof(ImportTypes));
            Assert.Equal(new[] { 1, 2, 3, 4 }, importTypes.Select(item => item.Value).ToArray());
            Assert.Equal(Resources.ImportTypes_TextOnly, importTypes[1].DisplayString);
            Assert.Equal("TextOnly", importTypes[1].ValueString);

            Assert.Equal(new[] { 1 }, ComboBoxItem.CreateItemCollectionByEnum(typeof(IndentSettingTypes)).Select(item => item.Value).ToArray());
            Assert.Equal(new[] { 0, 1 }, ComboBoxItem.CreateItemCollectionByEnum(typeof(IndentSettingTypes), true).Select(item => item.Value).ToArray());
        }
    }
}
