/*
 * Checks the INI parser through a temp file: comments, trimming, splitting at the first '=',
 * lookups of missing keys and sections, and malformed input that must throw ParsingException.
 */
using System.IO;
using CyraLor.Ini;
using Xunit;
using Assert = Xunit.Assert;

namespace Security.Tests.CyraLor
{
    public class IniTests
    {
        static IniData Load(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            // The temp file is deleted even when parsing throws.
            try { return new FileIniDataParser().LoadFile(path); }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ReadsSectionsKeysAndComments()
        {
            // Both ; and # start comments, spaces around key and value are dropped, and only the
            // first '=' separates key from value.
            IniData data = Load("; comment\n[CyraLor]\n  LicenseType = Offline \n# other comment\nImage=a=b.png\n\n[Other]\nx=1\n");
            Assert.Equal("Offline", data["CyraLor"]["LicenseType"]);
            Assert.Equal("a=b.png", data["CyraLor"]["Image"]);
            Assert.True(data["CyraLor"].ContainsKey("Image"));
            Assert.Null(data["CyraLor"]["Version"]);
            Assert.False(data["CyraLor"].ContainsKey("x"));
            Assert.Null(data["Missing"]);
        }

        [Theory]
        [InlineData("[CyraLor]\nkey=1\nkey=2\n")]
        [InlineData("[CyraLor]\nno separator\n")]
        [InlineData("[CyraLor]\nbad key=1\n")]
        [InlineData("[CyraLor\nkey=1\n")]
        public void MalformedFilesThrow(string text)
        {
            Assert.Throws<ParsingException>(() => Load(text));
        }
    }
}
