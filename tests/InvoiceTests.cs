/*
 * Decodes each sample file with its supplier's code page and runs it through the plug-in's
 * Process. The resulting header, items and footer are then checked field by field. The helpers
 * pack the expected and actual fields into arrays, so one assertion shows every mismatch at once.
 * Further tests cover a month-first thread culture, lines that are no item lines, an invalid AFM,
 * a printout without E data and the decoded text DoWork writes to a TextBox.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using com.bratanix.plugins;
using Xunit;

namespace com.bratanix.tests
{
    /// <summary>
    /// The plug-ins on the samples of layouts.md, stored in each supplier's encoding, decoded and
    /// processed as Worker.DoWork does.
    /// </summary>
    public class InvoiceTests
    {
        static string Sample(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", name + ".txt");

        /// <summary>
        /// The bytes are decoded with the named code page before being split into lines, as the
        /// plug-ins expect text already decoded.
        /// </summary>
        static string[] Lines(string name, string encoding) =>
            Encoding.GetEncoding(encoding).GetString(File.ReadAllBytes(Sample(name))).Split('\n');

        static InvoiceBase Parse(InvoiceBase ib, string[] lines)
        {
            ib.Process(lines);
            return ib;
        }

        static void Header(InvoiceBase ib, string issuer, string afm, DateTime date, string number, params string[] addresses)
        {
            HeaderDataBase h = ib.Header;
            // Boxed decimals compare with Equals, which ignores scale, so 21.60m matches a
            // computed 21.6.
            Assert.Equal(new object[] { issuer, afm, date, number }, new object[] { h.IssuerAfm, h.Afm, h.InvoiceDate, h.InvoiceNumber });
            HeaderAddr a = h.Addr, d = h.DelvAddr;
            Assert.Equal(addresses, new[] { a.company, a.street, a.no, a.zip, a.city, d.street, d.no, d.zip, d.city });
        }

        static void Item(InvoiceBase ib, int i, string code, string description, decimal quantity, decimal price, decimal value, decimal vatperc, decimal vat, decimal discount)
        {
            LineDataBase d = ib.Packets[i].Data;
            // The expected total with VAT is value + vat, the same sum Fill makes.
            Assert.Equal(new object[] { code, description, quantity, price, value, vatperc, vat, value + vat, discount },
                new object[] { d.code, d.description, d.quantity, d.price, d.finalvalue, d.vatperc, d.vat, d.finalvaluevat, d.discount });
        }

        static void Totals(InvoiceBase ib, int items, decimal? net, decimal? discount, decimal? vat, decimal? total)
        {
            FooterDataBase f = ib.Footer;
            Assert.Equal(items, ib.Packets.Count);
            // Nullable amounts, because a footer without E data or without a discount label leaves
            // them null.
            Assert.Equal(new[] { net, discount, vat, total }, new[] { f.NetValue, f.Discount, f.Vat, f.GrandTotal });
        }

        [Fact]
        public void IncaSample()
        {
            InvoiceBase ib = Parse(new IncaInvoice("windows-1253"), Lines("Inca", "windows-1253"));
            Header(ib, "094000001", "099000002", new DateTime(2021, 3, 25, 14, 30, 0), "1234",
                "ΚΑΦΕ ΤΟ ΣΤΕΚΙ Ο.Ε.", "ΕΡΜΟΥ", "10", "10563", "ΑΘΗΝΑ", "ΣΤΑΔΙΟΥ", "5", "10562", "ΑΘΗΝΑ");
            // From quantity 2, price 50 and value 90, the discount is 2 × 50 − 90 = 10 and the VAT
            // is round(90 × 24 / 100, 2) = 21.60.
            Item(ib, 0, "1001", "ΚΑΡΕΚΛΑ ΞΥΛΙΝΗ ΧΡΩΜΑ ΚΑΡΥΔΙ", 2, 50, 90, 24, 21.60m, 10);
            Assert.Equal(new object[] { "ΤΕΜ", 10m }, new object[] { ib.Packets[0].Data.unit, ib.Packets[0].Data.discountper });
            Item(ib, 1, "1002", "ΤΡΑΠΕΖΙ", 1, 200, 200, 24, 48, 0);
            // The net is 90 + 200 = 290 and the VAT 21.60 + 48 = 69.60, giving 359.60. The 10
            // comes from the footer's discount line.
            Totals(ib, 2, 290, 10, 69.60m, 359.60m);
        }

        [Fact]
        public void DecathlonSample()
        {
            InvoiceBase ib = Parse(new DecathlonInvoice("windows-1253"), Lines("Decathlon", "windows-1253"));
            Header(ib, "EL094000003", "EL099000002", new DateTime(2021, 3, 25, 9, 15, 0), "887",
                "ΑΘΛΗΤΙΚΟΣ ΣΥΛΛΟΓΟΣ", "ΠΑΝΟΡΜΟΥ", "22", "11523", "ΑΘΗΝΑ", "ΚΗΦΙΣΙΑΣ", "100", "15125", "ΜΑΡΟΥΣΙ");
            Item(ib, 0, "3583788123456", "ΜΠΑΛΑ ΠΟΔΟΣΦΑΙΡΟΥ", 3, 12.50m, 37.50m, 24, 9, 0);
            // 100 × 12.50 = 1250 with no discount, and 24% of 1250 is 300.
            Item(ib, 1, "3583788654321", "ΚΑΛΤΣΕΣ ΑΘΛΗΤΙΚΕΣ", 100, 12.50m, 1250, 24, 300, 0);
            // The discount is null because Decathlon's footer has no discount label to match. The
            // net is 37.50 + 1250 and the VAT 9 + 300.
            Totals(ib, 2, 1287.50m, null, 309, 1596.50m);
        }

        [Fact]
        public void HomeGuruSample()
        {
            InvoiceBase ib = Parse(new HomeGuruInvoice("ibm737"), Lines("HomeGuru", "ibm737"));
            Header(ib, "094000005", "099000002", new DateTime(2021, 3, 25, 11, 5, 0), "55",
                "ΚΑΦΕ ΤΟ ΣΤΕΚΙ Ο.Ε.", "ΕΡΜΟΥ", "10", "10563", "ΑΘΗΝΑ", null, null, null, null);
            Item(ib, 0, "55", "ΛΑΜΠΑ LED 9W", 4, 5, 20, 24, 4.80m, 0);
            // 2 × 1.50 = 3, and round(3 × 13 / 100, 2) = 0.39.
            Item(ib, 1, "56", "ΜΠΑΤΑΡΙΑ ΑΑ", 2, 1.50m, 3, 13, 0.39m, 0);
            // The net is 20 + 3 = 23 and the VAT 4.80 + 0.39 = 5.19.
            Totals(ib, 2, 23, 0, 5.19m, 28.19m);
        }

        [Fact]
        public void DateIsReadDayFirstOnAMonthFirstMachine()
        {
            CultureInfo current = Thread.CurrentThread.CurrentCulture;
            // Under en-US, "25-03" read month-first is no valid date, so the test expects the
            // header to read the day first whatever the thread culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            try
            {
                Assert.Equal(new DateTime(2021, 3, 25, 14, 30, 0), Parse(new IncaInvoice(), Lines("Inca", "windows-1253")).Header.InvoiceDate);
            }
            finally
            {
                // Restored so that later tests run under the original culture.
                Thread.CurrentThread.CurrentCulture = current;
            }
        }

        /// <summary>
        /// The column titles fail because their first word is not all digits. The second line has
        /// seven words, not more than the 5 + 2 that Tail needs. The third ends in "ΦΠΑ", which
        /// does not parse as a number.
        /// </summary>
        [Theory]
        [InlineData("ΚΩΔ. ΠΕΡΙΓΡΑΦΗ           Μ.Μ.  ΠΟΣ.    ΤΙΜΗ  ΕΚΠ%     ΑΞΙΑ ΦΠΑ%")]
        [InlineData("1001 ΤΕΜ   2,00   50,00 10,00    90,00   24")]
        [InlineData("1001 ΚΑΡΕΚΛΑ ΤΕΜ   2,00   50,00 10,00    90,00   ΦΠΑ")]
        public void LineThatIsNoItemLineStaysAnError(string line)
        {
            Assert.True(new IncaInvoice().GetLineData(line).error);
        }

        [Fact]
        public void AfmThatIsNotValidIsLeftOut()
        {
            // Replacing the issuer AFM's last digit with X makes IsAfmValid reject it, while the
            // invoicee AFM is still read.
            InvoiceBase ib = Parse(new IncaInvoice(), Lines("Inca", "windows-1253").Select(l => l.Replace("<E>094000001;", "<E>09400000X;")).ToArray());
            Assert.Null(ib.Header.IssuerAfm);
            Assert.Equal("099000002", ib.Header.Afm);
        }

        [Fact]
        public void PrintoutWithoutEDataKeepsItsItemsAndDiscountOnly()
        {
            // Without the "<E>" line, LineE stays null, so the AFMs, number, net, VAT and total
            // are null. The items and the printed discount are still read.
            InvoiceBase ib = Parse(new IncaInvoice(), Lines("Inca", "windows-1253").Where(l => !l.StartsWith("<E>")).ToArray());
            Assert.Equal(new object[] { null, null, null }, new object[] { ib.Header.IssuerAfm, ib.Header.Afm, ib.Header.InvoiceNumber });
            Totals(ib, 2, null, 10, null, null);
        }

        [Fact]
        public void TextBoxShowsTheDecodedLines()
        {
            var tb = new TextBox { Multiline = true };
            // Passing a TextBox makes DoWork show the decoded text. A Greek line in the result
            // shows the ibm737 decoding took place.
            Worker.DoWork(Sample("HomeGuru"), new Worker.FuncParams("ibm737", Method.HomeGuru, tb, false, false));
            Assert.Contains("ΗΜ/ΝΙΑ 25-03-2021 ΩΡΑ 11:05", tb.Text);
        }
    }
}
