/*
 * Fits Inca's layout to the shared plug-in types, with labels for the date, the customer, both
 * addresses and the discount. Each body line is read as an IncaLine, which also keeps the unit and
 * the discount rate.
 */
using System.Collections.Generic;
using System.Globalization;

namespace com.bratanix.plugins
{
    /// <summary>
    /// Inca's printout: windows-1253, amounts as 1.234,56.
    /// </summary>
    public class IncaInvoice : InvoiceBase
    {
        public IncaInvoice()
        {
        }

        public IncaInvoice(string encoding) : base(encoding)
        {
        }

        protected override Method Method => Method.Inca;

        protected override void MakeChildren()
        {
            Header = new PluginHeader(Method.Inca, "ΗΜΕΡΟΜΗΝΙΑ:", "ΠΕΛΑΤΗΣ:", "ΔΙΕΥΘΥΝΣΗ:", "ΠΑΡΑΔΟΣΗ:");
            Footer = new PluginFooter(Method.Inca, "ΕΚΠΤΩΣΗ:");
            Packets = new List<PacketBase>();
        }

        public override LineDataBase GetLineData(string line) => new IncaLine(line);

        public override PacketBase GetPacket(LineDataBase result) => new PluginPacket(result);
    }

    // code description… unit quantity price discount% value VAT%
    internal class IncaLine : PluginLine
    {
        public override Method Method => Method.Inca;

        public IncaLine(string line) : base(line)
        {
            // The tail is quantity, price, discount%, value, VAT%. Lead 2 counts the code and the
            // unit word in front of the numbers.
            decimal[] v = Tail(5, 2, CultureInfo.GetCultureInfo("el-GR"));
            if (v == null)
                return;
            // The unit is the word just before the five numbers, and the description ends before
            // it.
            unit = words[words.Length - 6];
            discountper = v[2];
            // For "1001 ΚΑΡΕΚΛΑ ΞΥΛΙΝΗ ΧΡΩΜΑ ΚΑΡΥΔΙ ΤΕΜ 2,00 50,00 10,00 90,00 24", the
            // description is words 1 to 4. Fill then derives the discount as 2 × 50 − 90 = 10.
            Fill(1, words.Length - 6, v[0], v[1], v[3], v[4]);
        }
    }
}
