/*
 * Splits the command line by hand into a method, an optional encoding, two switches and one path,
 * then gives Worker.Scan a FuncParams and a callback. The callback parses each file through
 * Worker.DoWorkCaller and returns its invoice to Scan. When -db is given, the database is
 * initialised and opened before the scan and closed after it. Wrong arguments end the run with
 * exit code 1 before anything is parsed.
 */
using System;

namespace com.bratanix
{
    partial class Program
    {
        /// <summary>
        /// Reads "-m method [-e encoding] [-db] [-local] file-or-folder", runs the worker over the
        /// path and prints a line for each file; wrong arguments print the usage and exit with 1.
        /// </summary>
        static void CheckCmdArgs()
        {
            string[] args = Environment.GetCommandLineArgs();
            string method = null, encoding = null, path = null;
            bool db = false, local = false, wrong = false;
            // Element 0 of GetCommandLineArgs is the program itself, so reading starts at 1 and
            // stops at the first wrong argument.
            for (int i = 1; i < args.Length && !wrong; i++)
            {
                switch (args[i])
                {
                    // A trailing "-m" or "-e" with no value fails its guard and falls to default,
                    // where its leading "-" marks the arguments wrong.
                    case "-m" when i + 1 < args.Length: method = args[++i]; break;
                    case "-e" when i + 1 < args.Length: encoding = args[++i]; break;
                    case "-db": db = true; break;
                    case "-local": local = true; break;
                    default:
                        // An unknown switch or a second path is wrong. For "-m Inca -x file", "-x"
                        // sets wrong and the loop ends before "file" is read.
                        wrong = args[i].StartsWith("-") || path != null;
                        path = args[i];
                        break;
                }
            }
            // An empty command line lands here too, since method and path stay null, and the usage
            // lists the available methods.
            if (wrong || method == null || path == null)
            {
                Console.WriteLine("Usage: ParseInvoice.exe -m <method> [-e <encoding>] [-db] [-local] <file or folder>");
                Console.WriteLine("  methods:   " + String.Join(", ", Worker.GetMethods()));
                Console.WriteLine("  encodings: " + String.Join(", ", Worker.GetEncodings()) + " (default: the method's own)");
                Console.WriteLine("  -db: store in " + Worker.DbFile + "; -local: write the XML beside the file, not in the data folder");
                Environment.ExitCode = 1;
                return;
            }

            Worker.FuncParams fp;
            try
            {
                // Without -e, the encoding is the default stored for the method that GetMethod
                // resolves from the name.
                fp = new Worker.FuncParams(encoding ?? Worker.DefaultEncodings[Worker.GetMethod(method)], method, null, db, local);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                Console.WriteLine("Unknown encoding: " + encoding);
                Environment.ExitCode = 1;
                return;
            }

            if (db)
            {
                Worker.InitDB();
                Worker.OpenDB();
                // Without a database the files are still parsed and their XML written.
                fp.db = Worker.DbExists && Worker.DbOpened;
                if (!fp.db)
                    Console.WriteLine("Could not open the database " + Worker.DbFile);
            }
            // The callback returns the parsed invoice, or null, back to Scan, and prints one line
            // for each file it is given.
            Worker.Scan((file, p) =>
            {
                InvoiceBase ib = Worker.DoWorkCaller(file, p);
                if (ib == null)
                    Console.WriteLine(file + ": not parsed");
                else
                    Console.WriteLine(file + ": invoice " + ib.Header.InvoiceNumber + ", " + ib.Packets.Count + " items, total " + ib.Footer.GrandTotal);
                return ib;
            }, path, fp);
            // Closed whenever -db was given, even when opening failed.
            if (db)
                Worker.CloseDB();
        }
    }
}
