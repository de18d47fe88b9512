/*
 * Checks IniFile's static helpers against a temporary file: overwriting one key leaves another
 * section intact, missing keys yield empty or the given default, and sections and keys list in
 * file order.
 */
using System;
using System.IO;
using Xunit;

namespace WelraTix.Tests
{
    public class IniFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own file name; Dispose removes
        /// it.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void WriteCreatesThenOverwrites()
        {
            IniFile.WriteString(file, "A", "k", "một");
            IniFile.WriteString(file, "B", "k", "2");
            Assert.Equal("một", IniFile.GetString(file, "A", "k"));
            IniFile.WriteString(file, "A", "k", "hai");
            Assert.Equal("hai", IniFile.GetString(file, "A", "k"));
            Assert.Equal("2", IniFile.GetString(file, "B", "k"));
        }

        [Fact]
        public void MissingKeyGivesEmptyOrDefault()
        {
            IniFile.WriteString(file, "A", "k", "1");
            Assert.Equal("", IniFile.GetString(file, "A", "missing"));
            Assert.Equal("mặc định", IniFile.GetString(file, "A", "missing", "mặc định"));
        }

        // Read through a path written with backslashes, as Main passes it.
        [Fact]
        public void ListsSectionsAndKeysInFileOrder()
        {
            // Z before A, and b before a, proves results follow file order rather than sorting;
            // the comment line yields no section.
            File.WriteAllText(file, "; ghi chú\r\n[Z]\r\nb=1\r\na=2\r\n[A]\r\nc=3\r\n");
            string path = file.Replace('/', '\\');
            Assert.Equal(new[] { "Z", "A" }, IniFile.GetCategories(path));
            Assert.Equal(new[] { "b", "a" }, IniFile.GetKeys(path, "Z"));
            Assert.Empty(IniFile.GetKeys(path, "missing"));
        }
    }
}
