/*
 * Base for one parsed invoice line. The constructor splits the text on spaces and tabs, drops
 * empty entries and sets error, which InvoiceBase.Process reads as a line that starts no packet.
 */
using System;

namespace com.bratanix
{
    public abstract class LineDataBase
    {
        protected string[] words;
        public abstract Method Method { get; }

        public decimal? finalvalue;
        public decimal? finalvaluevat;
        public decimal? vatperc;
        public decimal? vat;
        public decimal? discount;
        public decimal? price;
        public decimal? pricevat;
        public decimal? quantity;
        public decimal? discountper;
        /// <summary>
        /// InvoiceBase.Process sets this to the line's index in the input.
        /// </summary>
        public int fileLine = 0;

        public string code;
        public string unit;
        public string description;

        public bool error;
        public LineDataBase(string line)
        {
            words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            error = true;
        }
    }
}
