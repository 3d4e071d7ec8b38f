/*
 * Runs the library's storage, path and file-walk helpers against real files in a fresh temporary
 * folder. The constructor points Glb at a new library and config file and sets the shared tables,
 * and Dispose deletes the folder, so every test starts from empty tables. The helpers repeat what
 * the windows do: creating a blank file, adding a fixed label's row and column, and setting one
 * label value on a file. The tests then read back through the same tables and assert what was
 * stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessHelper;
using PersonalDocumentManage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PersonalDocumentManage.Tests
{
    /// <summary>
    /// Each test starts as the window does, with funcConfigIni, and opens a new library in its own
    /// folder, as File > New Library does: newTemplate, then funcDbIni. The empty files stand for what ADOX creates on Windows (stubs/ADOX.cs).
    /// </summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder
        /// and library.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pdm-" + Guid.NewGuid().ToString("N"));

        public LibraryTests()
        {
            Directory.CreateDirectory(folder);
            // Both static paths are overwritten here, so the shared Glb state belongs to the
            // running test; this is why parallel test runs are turned off above.
            Glb.dbFilePath = Path.Combine(folder, "lib.mdb");
            Glb.configFilePath = Path.Combine(folder, "config.mdb");
            // The empty files are written before funcConfigIni and newTemplate, which make their
            // tables in these paths.
            File.WriteAllBytes(Glb.dbFilePath, new byte[0]);
            File.WriteAllBytes(Glb.configFilePath, new byte[0]);
            Glb.funcConfigIni();
            // newTemplate creates the four library tables that funcDbIni then points the Glb
            // tables at.
            Glb.newTemplate(Glb.dbFilePath);
            Glb.funcDbIni();
        }

        public void Dispose()
        {
            // The recursive delete removes the library, the config file and every file the test
            // made.
            Directory.Delete(folder, true);
        }

        string file(string relativePath)
        {
            // relativePath begins with a slash, e.g. "/docs/a.pdf", and is appended to the folder
            // as it is.
            string fullPath = folder + relativePath;
            // Parent folders are created first, so nested paths such as "/docs/sub/b.txt" can be
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, "");
            return fullPath;
        }

        /// <summary>
        /// Adds a fixed label as FixedLabesSettings does: its row, then its column.
        /// </summary>
        static void addFixedLabel(string ID, string label, string type, string columnType)
        {
            // ID fills both LabelID and LabelIndex; the column is "L" + ID, so ID "2" gives column
            // L2.
            Glb.tableFixedLabel.funcWriteValue(
                new List<string> { Glb.columnFixedLabelLabelID, Glb.columnFixedLabelIndex, Glb.columnFixedLabelLabel, Glb.columnFixedLabelLabelType, Glb.columnFixedLabelUsedForRelativeFile },
                new List<string> { ID, ID, label, type, "true" });
            Glb.tableFileInformation.funcAddColumn("L" + ID, columnType);
        }

        /// <summary>
        /// The calls of MainWindow.updateLabel for one file.
        /// </summary>
        static void updateLabel(string pathInDb, string column, string value)
        {
            // This is a like search on the path; when it finds no row, a row holding only the path
            // is written first, so funcUpdateString has a row to change.
            Glb.tableFileInformation.funcReadLikeString(Glb.columnFileInformationFullPath, pathInDb);
            if (Glb.tableFileInformation.funcGetDataRows() == 0)
            {
                Glb.tableFileInformation.funcWriteValue(new List<string> { Glb.columnFileInformationFullPath }, new List<string> { pathInDb });
            }
            // Values go in as strings for every column type, such as "10" into the int column L2
            // in the search test.
            Glb.tableFileInformation.funcUpdateString(Glb.columnFileInformationFullPath, pathInDb, column, value);
        }

        /// <summary>
        /// Checks that newTemplate made each library table and funcConfigIni made the
        /// recent-library table, while a name never created reports false.
        /// </summary>
        [Fact]
        public void NewLibraryHasItsTablesAndOpensAgain()
        {
            foreach (clsAccessTable table in new[] { Glb.tableFileInformation, Glb.tableFixedLabel, Glb.tableRootFolder, Glb.tableRecentLabel, Glb.tableConfigRecentLibrary })
            {
                Assert.True(table.checkTableExist());
            }
            Assert.False(new clsAccessTable(Glb.dbFilePath, "NoSuchTable").checkTableExist());

            // On the second funcConfigIni the table already exists, so it is not created again and
            // this row survives.
            Glb.tableConfigRecentLibrary.funcWriteValue(
                new List<string> { Glb.columnRecentLibraryFullPath, Glb.columnRecentLibraryOpenTime },
                new List<string> { Glb.dbFilePath, "2026-12-01 10:00:00" });
            // The next start keeps the recent libraries.
            Glb.funcConfigIni();
            Glb.funcDbIni();
            Glb.tableConfigRecentLibrary.funcReadAll();
            Assert.Equal(1, Glb.tableConfigRecentLibrary.funcGetDataRows());
            Assert.Equal(Glb.dbFilePath, Glb.tableConfigRecentLibrary.funcGetStringValue(0, Glb.columnRecentLibraryFullPath));
        }

        [Fact]
        public void RelativeRootFolderListsItsFilteredFiles()
        {
            // c.doc matches neither pattern and b.txt sits in a subfolder, so the result tests
            // both the filter and the walk into subfolders.
            string pdf = file("/docs/a.pdf");
            string txt = file("/docs/sub/b.txt");
            file("/docs/c.doc");
            // Forward slashes match what getFullPath returns, so the two compare equal.
            string root = (folder + "/docs").Replace("\\", "/");

            // As RootFolderSettings.callBackMethodAddNew stores a relative root.
            Glb.tableRootFolder.funcWriteValue(
                new List<string> { Glb.columnRootFolderRootFolder, Glb.columnRootFolderFilter, Glb.columnRootFolderRelativePath },
                new List<string> { Glb.getRelativePath(root), "*.pdf|*.txt", "true" });

            Glb.tableRootFolder.funcReadAll();
            // The root lies inside the library folder, so getRelativePath strips that folder and
            // leaves "/docs".
            Assert.Equal("/docs", Glb.tableRootFolder.funcGetStringValue(0, Glb.columnRootFolderRootFolder));
            string rootFolder = Glb.getFullPath(Glb.tableRootFolder.funcGetStringValue(0, Glb.columnRootFolderRootFolder));
            Assert.Equal(root, rootFolder);

            // Both sides are sorted, since no enumeration order is assumed.
            List<string> files = Glb.funcEnumFile(rootFolder, Glb.tableRootFolder.funcGetStringValue(0, Glb.columnRootFolderFilter))
                .Select(f => f.FullName).OrderBy(f => f).ToList();
            // Path.GetFullPath turns the mixed-slash paths from file into the same form as
            // FileInfo.FullName.
            Assert.Equal(new[] { pdf, txt }.Select(Path.GetFullPath).OrderBy(f => f), files);
            // A folder that does not exist gives an empty result, not an exception.
            Assert.Empty(Glb.funcEnumFile(folder + "/missing", "*.pdf"));
        }

        [Fact]
        public void PathsAndFiltersConvert()
        {
            string fullPath = folder.Replace("\\", "/") + "/docs/a.pdf";
            // Backslashes become forward slashes before the folder prefix is compared and
            // stripped.
            Assert.Equal("/docs/a.pdf", Glb.getRelativePath(fullPath.Replace("/", "\\")));
            // getFullPath also turns the backslashes in the relative part into forward slashes.
            Assert.Equal(fullPath, Glb.getFullPath("\\docs\\a.pdf"));
            Assert.Equal(fullPath, Glb.getFullPath(Glb.getRelativePath(fullPath)));
            Assert.Equal("/elsewhere/a.pdf", Glb.getRelativePath("/elsewhere/a.pdf"));
            // Items are trimmed and blank entries between or after bars are dropped, so " *.doc||
            // *.pdf |" gives two patterns.
            Assert.Equal(new List<string> { "*.doc", "*.pdf" }, Glb.funcSplitFilterString(" *.doc|| *.pdf |"));
        }

        [Fact]
        public void FixedLabelColumnHoldsValuesUntilDeleted()
        {
            addFixedLabel("1", "colour", Glb.fixedLabelType[0], "text(255)");
            updateLabel("/a.pdf", "L1", "red");
            // The value is read back by path, which shows the row was created and then updated.
            Assert.Equal("red", Glb.tableFileInformation.funcGetStringValue(Glb.columnFileInformationFullPath, "/a.pdf", "L1"));

            // As FixedLabesSettings deletes it.
            Glb.tableFixedLabel.funcDelete(Glb.columnFixedLabelLabelID, "1");
            Glb.tableFileInformation.funcDropColumn("L1");
            Glb.tableFixedLabel.funcReadAll();
            Assert.Equal(0, Glb.tableFixedLabel.funcGetDataRows());
            Glb.tableFileInformation.funcReadAll();
            // With L1 dropped, FullPath is the only column left, hence a count of 1.
            Assert.Equal(1, Glb.tableFileInformation.funcGetColumnCount());
        }

        [Fact]
        public void LabelsOnFilesAreFoundInTheTreeAndCleared()
        {
            // a.pdf gets both labels and b.pdf only colour; the yes/no value is stored as the text
            // "true".
            addFixedLabel("1", "colour", Glb.fixedLabelType[0], "text(255)");
            addFixedLabel("2", "done", Glb.fixedLabelType[3], "text(255)");
            updateLabel("/a.pdf", "L1", "red");
            updateLabel("/a.pdf", "L2", "true");
            updateLabel("/b.pdf", "L1", "blue");

            // funcSearchLabel: a value node, and the yes node of a yes/no label.
            Assert.Equal(new List<string> { "/a.pdf" }, Glb.tableFileInformation.funcGetStringList("L1", "equal", "red", Glb.columnFileInformationFullPath));
            Glb.tableFileInformation.funcRead("L2", "true");
            // Only a.pdf has L2 set, so one row matches.
            Assert.Equal(1, Glb.tableFileInformation.funcGetDataRows());
            // funcRefreshLabelList: every file with a value for the label.
            Glb.tableFileInformation.funcReadLikeString("L1", "");
            // An empty like value matches each file that has an L1 value, here both files.
            Assert.Equal(2, Glb.tableFileInformation.funcGetDataRows());
            // The test expects rows in the order written, so row 0 is a.pdf with "red".
            Assert.Equal("red", Glb.tableFileInformation.funcGetStringValue(0, "L1"));

            // clearTagSelectedFile deletes the row by its stored path.
            Glb.tableFileInformation.funcDelete(Glb.columnFileInformationFullPath, "/a.pdf");
            Glb.tableFileInformation.funcReadLikeString("L1", "");
            // Once a.pdf's row is deleted, b.pdf is the only file with an L1 value.
            Assert.Equal("/b.pdf", Glb.tableFileInformation.funcGetStringValue(0, Glb.columnFileInformationFullPath));
            Assert.Equal(1, Glb.tableFileInformation.funcGetDataRows());
        }

        [Fact]
        public void SearchMatchesPartsAndComparesNumbers()
        {
            // L2 is an int column, so "10" and "9" compare as numbers; compared as text, "10"
            // sorts before "9" and both comparisons below would return the other file.
            addFixedLabel("1", "colour", Glb.fixedLabelType[0], "text(255)");
            addFixedLabel("2", "pages", Glb.fixedLabelType[1], "int");
            updateLabel("/a.pdf", "L1", "dark red");
            updateLabel("/a.pdf", "L2", "10");
            updateLabel("/b.pdf", "L1", "red");
            updateLabel("/b.pdf", "L2", "9");

            // The like search with "dark" matches "dark red" but not "red".
            Glb.tableFileInformation.funcReadLikeString("L1", "dark");
            Assert.Equal("/a.pdf", Glb.tableFileInformation.funcGetStringValue(0, Glb.columnFileInformationFullPath));
            // 10 > 9 keeps only a.pdf.
            Assert.Equal(new List<string> { "/a.pdf" }, Glb.tableFileInformation.funcGetStringList("L2", ">", "9", Glb.columnFileInformationFullPath));
            // 9 < 10 keeps only b.pdf.
            Assert.Equal(new List<string> { "/b.pdf" }, Glb.tableFileInformation.funcGetStringList("L2", "<", "10", Glb.columnFileInformationFullPath));
            // "like" with "red" matches both "dark red" and "red", while "equal" below matches
            // only b.pdf's exact "red".
            Assert.Equal(2, Glb.tableFileInformation.funcGetStringList("L1", "like", "red", Glb.columnFileInformationFullPath).Count);
            Assert.Equal(new List<string> { "/b.pdf" }, Glb.tableFileInformation.funcGetStringList("L1", "equal", "red", Glb.columnFileInformationFullPath));
        }

        [Fact]
        public void ValueWithQuoteIsWritten()
        {
            // The label holds an apostrophe and double quotes, which must reach the table and come
            // back exactly as written.
            Glb.tableRecentLabel.funcWriteValue(
                new List<string> { Glb.columnRecentLabelLabel, Glb.columnRecentLabelLastTime },
                new List<string> { "it's \"red\"", "2026/12/01 10:00:00" });
            Glb.tableRecentLabel.funcReadAll();
            Assert.Equal(1, Glb.tableRecentLabel.funcGetDataRows());
            // The value read back must equal the original string character for character.
            Assert.Equal("it's \"red\"", Glb.tableRecentLabel.funcGetStringValue(0, Glb.columnRecentLabelLabel));
        }
    }
}
