/*
 * Starts the built program under mono as a child process with a Greek UTF-8 locale, and captures
 * its exit code and standard output. Test inputs are copies of the Inca sample with their own
 * invoice numbers, written to fresh temporary folders, so runs do not see each other's files or
 * rows. The tests cover the argument checks, where the XML is written, storing each file only
 * once, a locked database and scanning subfolders.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using com.bratanix.plugins;
using Xunit;

namespace com.bratanix.tests
{
    /// <summary>
    /// Runs the built ParseInvoice.exe under mono, as its users start it: Worker.LoadSupport and
    /// Worker.XMLFolder look beside the entry assembly.
    /// </summary>
    public class ProgramTests
    {
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly Encoding Enc1253 = Encoding.GetEncoding("windows-1253");

        static (int Code, string Output) Run(params string[] args)
        {
            // Each argument is quoted so that a path with spaces reaches the program as one
            // argument.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "ParseInvoice.exe") + "\" " + String.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // Under a Greek locale the program prints decimals with a comma, as in "total 359,60".
            psi.EnvironmentVariables["LANG"] = "el_GR.UTF-8";
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before waiting, so a full pipe cannot block the child
                // from exiting.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        // Inca's sample under another invoice number, which gives it another hash.
        static string IncaCopy(string folder, string name, string number)
        {
            Directory.CreateDirectory(folder);
            string text = Enc1253.GetString(File.ReadAllBytes(Path.Combine(Dir, "samples", "Inca.txt")));
            string file = Path.Combine(folder, name);
            // The number sits between semicolons in the E data, and the text is written back in
            // windows-1253.
            File.WriteAllBytes(file, Enc1253.GetBytes(text.Replace(";1234;", ";" + number + ";")));
            return file;
        }

        /// <summary>
        /// A GUID-named folder under the temp path, new for each call.
        /// </summary>
        static string NewFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A path that does not exist still passes the argument check, so the run exits with 0
        /// after reporting it.
        /// </summary>
        [Theory]
        [InlineData("", "methods:   Inca, Decathlon, HomeGuru", 1)]
        [InlineData("-m Inca -x file", "Usage:", 1)]
        [InlineData("-m Inca -e nosuch file", "Unknown encoding: nosuch", 1)]
        [InlineData("-m Inca /nosuch/file", "does not exist", 0)]
        public void StartChecksItsArguments(string args, string expected, int code)
        {
            var (exit, output) = Run(args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Contains(expected, output);
            Assert.Equal(code, exit);
        }

        [Fact]
        public void XmlGoesBesideTheFileWithLocalElseToTheDataFolder()
        {
            string folder = NewFolder();
            string file = IncaCopy(folder, "xmltest.txt", "1234");
            // The shared copy is looked for in a "ParseInvoice" folder beside the database file. A
            // copy left by an earlier run is deleted first so the check after the -local run means
            // something.
            string shared = Path.Combine(Path.GetDirectoryName(Worker.DbFile), "ParseInvoice", "xmltest.xml");
            File.Delete(shared);

            Assert.Contains("xmltest.txt: invoice 1234, 2 items, total 359,60", Run("-m", "Inca", "-local", file).Output);
            string local = File.ReadAllText(Path.Combine(folder, "xmltest.xml"));
            Assert.Contains("<itemDescr>ΚΑΡΕΚΛΑ ΞΥΛΙΝΗ ΧΡΩΜΑ ΚΑΡΥΔΙ</itemDescr>", local);
            Assert.False(File.Exists(shared));

            Run("-m", "Inca", file);
            // Without -local, the same XML goes to the shared folder.
            Assert.Equal(local, File.ReadAllText(shared));
        }

        [Fact]
        public void DatabaseStoresEachFileOnce()
        {
            // A random ten-character number keeps rows from earlier runs out of the counts below.
            string number = Guid.NewGuid().ToString("N").Substring(0, 10);
            string file = IncaCopy(NewFolder(), "db.txt", number);
            Run("-m", "Inca", "-db", file);
            // The second run on the same file must add no second invoice, which the count of 1
            // below checks.
            Run("-m", "Inca", "-db", file);
            // Another program holding the database locked is reported, and costs no stored invoice.
            using (var locker = new SQLiteConnection("Data Source=" + Worker.DbFile))
            {
                locker.Open();
                // An exclusive transaction stops the child from opening the database, and the
                // rollback releases it again.
                new SQLiteCommand("BEGIN EXCLUSIVE", locker).ExecuteNonQuery();
                Assert.Contains("Could not open the database", Run("-m", "Inca", "-db", file).Output);
                new SQLiteCommand("ROLLBACK", locker).ExecuteNonQuery();
            }

            using (var con = new SQLiteConnection("Data Source=" + Worker.DbFile))
            {
                con.Open();
                long Count(string sql)
                {
                    var cmd = new SQLiteCommand(sql, con);
                    cmd.Parameters.AddWithValue("@n", number);
                    return (long)cmd.ExecuteScalar();
                }
                // Exactly one invoice row with this number and a grand total of 359.60, despite
                // three runs.
                Assert.Equal(1, Count("SELECT COUNT(*) FROM invoice WHERE invnum = @n AND grandtotal = 359.6"));
                Assert.Equal(2, Count("SELECT COUNT(*) FROM details JOIN invoice i ON invid = i.id WHERE invnum = @n"));
                // One extradetails row, whose XML holds the second item's code.
                Assert.Equal(1, Count("SELECT COUNT(*) FROM extradetails JOIN invoice i ON invid = i.id WHERE invnum = @n AND xml LIKE '%<itemCode>1002</itemCode>%'"));
            }
        }

        // In process, so that the lock comes after the database is opened: DoWorkCaller stores through FillDB.
        [Fact]
        public void DatabaseLockedAfterItIsOpenedFailsTheInsertWithoutAnError()
        {
            InvoiceBase ib = new IncaInvoice("windows-1253");
            ib.Process(Enc1253.GetString(File.ReadAllBytes(Path.Combine(Dir, "samples", "Inca.txt"))).Split('\n'));
            Worker.InitDB();
            Worker.OpenDB();
            using (var locker = new SQLiteConnection("Data Source=" + Worker.DbFile))
            {
                locker.Open();
                // An immediate transaction takes the write lock but still lets others read, so
                // only the insert in FillDB fails.
                new SQLiteCommand("BEGIN IMMEDIATE", locker).ExecuteNonQuery();
                Assert.False(Worker.FillDB(ib, null));
                new SQLiteCommand("ROLLBACK", locker).ExecuteNonQuery();
            }
            Worker.CloseDB();
        }

        [Fact]
        public void FolderScanTakesTheFilesOfItsSubfolders()
        {
            string folder = NewFolder();
            IncaCopy(folder, "a.txt", "1");
            // The second copy sits one level down, to show that the scan descends into subfolders.
            IncaCopy(Path.Combine(folder, "sub"), "b.txt", "2");

            string output = Run("-m", "Inca", folder).Output;
            Assert.Contains("a.txt: invoice 1, 2 items", output);
            Assert.Contains("b.txt: invoice 2, 2 items", output);
        }
    }
}
