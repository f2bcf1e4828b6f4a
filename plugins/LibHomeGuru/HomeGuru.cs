/*
 * Fits HomeGuru's layout to the shared plug-in types. The header has a date prefix and no delivery
 * label, so DelvAddr is left unset. The footer reads a discount line, and each body line is read
 * as a HomeGuruLine.
 */
using System.Collections.Generic;
using System.Globalization;

namespace com.bratanix.plugins
{
    /// <summary>
    /// HomeGuru's DOS printout: ibm737, amounts as 1.234,56, no delivery address.
    /// </summary>
    public class HomeGuruInvoice : InvoiceBase
    {
        public HomeGuruInvoice()
        {
        }

        public HomeGuruInvoice(string encoding) : base(encoding)
        {
        }

        protected override Method Method => Method.HomeGuru;

        protected override void MakeChildren()
        {
            Header = new PluginHeader(Method.HomeGuru, "ΗΜ/ΝΙΑ", "ΕΠΩΝΥΜΙΑ:", "Δ/ΝΣΗ:", null);
            Footer = new PluginFooter(Method.HomeGuru, "ΕΚΠΤΩΣΗ:");
            Packets = new List<PacketBase>();
        }

        public override LineDataBase GetLineData(string line) => new HomeGuruLine(line);

        public override PacketBase GetPacket(LineDataBase result) => new PluginPacket(result);
    }

    // code description… quantity price value VAT%
    internal class HomeGuruLine : PluginLine
    {
        public override Method Method => Method.HomeGuru;

        public HomeGuruLine(string line) : base(line)
        {
            // The tail is quantity, price, value, VAT% in Greek format, and only the code comes
            // before the description.
            decimal[] v = Tail(4, 1, CultureInfo.GetCultureInfo("el-GR"));
            // For "55 ΛΑΜΠΑ LED 9W 4 5,00 20,00 24", v is [4, 5, 20, 24] in Fill's own order, and
            // the description is words 1 to 3.
            if (v != null)
                Fill(1, words.Length - 4, v[0], v[1], v[2], v[3]);
        }
    }
}
