using System;
using System.Globalization;
using System.Linq;

// What the three supplier plug-ins read alike (layouts.md). Each plug-in compiles this file in, so
// these types stay internal and the plug-in exports only its own InvoiceBase.
namespace com.bratanix.plugins
{
    internal class PluginHeader : HeaderDataBase
    {
        private readonly string datePrefix, company, address, delivery;

        public override Method Method { get; }

        /// <summary>
        /// The labels are the first words of the header lines that hold them; null where the
        /// layout has none.
        /// </summary>
        public PluginHeader(Method method, string datePrefix, string company, string address, string delivery)
        {
            Method = method;
            this.datePrefix = datePrefix;
            this.company = company;
            this.address = address;
            this.delivery = delivery;
        }

        protected override string GetDatePrefix() => datePrefix;

        protected override (string Issuer, string Invoicee) FindAfms()
        {
            if (LineE == null || LineE.Length < 2)
                return (null, null);
            return (IsAfmValid(LineE[0]) ? LineE[0] : null, IsAfmValid(LineE[1]) ? LineE[1] : null);
        }

        protected override string FindInvNum() => LineE != null && LineE.Length > 10 ? LineE[10] : null;

        protected override void FindAddresses()
        {
            HeaderAddr addr = Addr, delv = DelvAddr;
            foreach (string[] w in wordsList.Where(w => w.Length > 1))
            {
                if (w[0] == company)
                    addr.company = String.Join(" ", w, 1, w.Length - 1);
                else if (w[0] == address)
                    ReadAddress(w, ref addr);
                else if (w[0] == delivery)
                    ReadAddress(w, ref delv);
            }
            Addr = addr;
            DelvAddr = delv;
        }

        // "<label> <street words> <number>, <zip> <city words>"
        private static void ReadAddress(string[] w, ref HeaderAddr a)
        {
            int no = Array.FindIndex(w, x => x.EndsWith(","));
            if (no < 2)
                return;
            a.street = String.Join(" ", w, 1, no - 1);
            a.no = w[no].TrimEnd(',');
            a.zip = w.Length > no + 1 ? w[no + 1] : null;
            a.city = String.Join(" ", w.Skip(no + 2));
        }
    }

    internal class PluginFooter : FooterDataBase
    {
        private readonly string discountLabel;

        public override Method Method { get; }

        public PluginFooter(Method method, string discountLabel)
        {
            Method = method;
            this.discountLabel = discountLabel;
        }

        protected override string GetEPattern() => @"<E>(.*?)</E>";

        /// <summary>
        /// E data fields 12-16 are the net amounts, 17-20 the VAT amounts and 21 the grand total.
        /// </summary>
        protected override void FindNetValue()
        {
            if (LineE != null && LineE.Length > 20)
            {
                NetValue = LineE.Skip(11).Take(5).Sum(v => decimal.Parse(v, allowedStyles, ecult));
                Vat = LineE.Skip(16).Take(4).Sum(v => decimal.Parse(v, allowedStyles, ecult));
                GrandTotal = decimal.Parse(LineE[20], allowedStyles, ecult);
            }
            foreach (string[] w in wordsList)
            {
                if (w.Length > 1 && w[0] == discountLabel && decimal.TryParse(w[1], allowedStyles, cult, out decimal d))
                    Discount = d;
            }
        }
    }

    internal abstract class PluginLine : LineDataBase
    {
        protected PluginLine(string line) : base(line)
        {
        }

        /// <summary>
        /// The last count words as numbers in the body's culture, when the first word is all
        /// digits and lead more words (the code's among them) and one of description stand before
        /// them; else null, and the line is no item line.
        /// </summary>
        protected decimal[] Tail(int count, int lead, CultureInfo cult)
        {
            if (words.Length <= count + lead || !words[0].All(char.IsDigit))
                return null;
            decimal[] v = new decimal[count];
            for (int i = 0; i < count; i++)
            {
                if (!decimal.TryParse(words[words.Length - count + i], NumberStyles.Number, cult, out v[i]))
                    return null;
            }
            return v;
        }

        /// <summary>
        /// Makes the line an item line: the description is the words from first up to before end.
        /// </summary>
        protected void Fill(int first, int end, decimal quantity, decimal price, decimal value, decimal vatperc)
        {
            code = words[0];
            description = String.Join(" ", words, first, end - first);
            this.quantity = quantity;
            this.price = price;
            finalvalue = value;
            this.vatperc = vatperc;
            vat = Math.Round(value * vatperc / 100, 2);
            finalvaluevat = value + vat;
            discount = quantity * price - value;
            error = false;
        }
    }

    internal class PluginPacket : PacketBase
    {
        public PluginPacket(LineDataBase result) : base(result)
        {
        }

        // The lines after the item line continue its description.
        public override void Process()
        {
            foreach (string line in lines.Skip(1))
                Data.description += " " + line.Trim();
        }
    }
}
