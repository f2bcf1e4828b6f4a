/*
 * Fits Decathlon's layout to the shared plug-in types. The header gets labels but no date prefix.
 * The footer reads its amounts in en-US, and each body line is read as a DecathlonLine, whose item
 * lines become PluginPackets.
 */
using System.Collections.Generic;
using System.Globalization;

namespace com.bratanix.plugins
{
    /// <summary>
    /// Decathlon's printout: windows-1253, amounts as 1,234.56, no date prefix and no discount line.
    /// </summary>
    public class DecathlonInvoice : InvoiceBase
    {
        public DecathlonInvoice()
        {
        }

        public DecathlonInvoice(string encoding) : base(encoding)
        {
        }

        protected override Method Method => Method.Decathlon;

        protected override void MakeChildren()
        {
            Header = new PluginHeader(Method.Decathlon, null, "Customer:", "Address:", "Delivery:");
            Footer = new DecathlonFooter();
            Packets = new List<PacketBase>();
        }

        public override LineDataBase GetLineData(string line) => new DecathlonLine(line);

        public override PacketBase GetPacket(LineDataBase result) => new PluginPacket(result);
    }

    internal class DecathlonFooter : PluginFooter
    {
        public DecathlonFooter() : base(Method.Decathlon, null)
        {
        }

        /// <summary>
        /// Both cultures are en-US, so the footer reads amounts with a comma for thousands and a
        /// point for decimals.
        /// </summary>
        protected override CultureInfo[] GetCult() => new CultureInfo[]
            { CultureInfo.GetCultureInfo("en-US"), CultureInfo.GetCultureInfo("en-US") };
    }

    // code quantity description… price VAT% value
    internal class DecathlonLine : PluginLine
    {
        public override Method Method => Method.Decathlon;

        public DecathlonLine(string line) : base(line)
        {
            CultureInfo cult = CultureInfo.GetCultureInfo("en-US");
            // The tail is price, VAT%, value. Lead 2 counts the code and the quantity, so a line
            // needs more than five words.
            decimal[] v = Tail(3, 2, cult);
            // Returning before Fill leaves the line as no item line.
            if (v == null || !decimal.TryParse(words[1], NumberStyles.Number, cult, out decimal quantity))
                return;
            // For "3583788123456 3 ΜΠΑΛΑ ΠΟΔΟΣΦΑΙΡΟΥ 12.50 24 37.50", the description is words 2
            // to 3, the value is v[2] = 37.50 and the rate is v[1] = 24.
            Fill(2, words.Length - 3, quantity, v[0], v[2], v[1]);
        }
    }
}
