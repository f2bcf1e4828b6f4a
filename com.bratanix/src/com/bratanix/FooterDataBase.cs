/*
 * Base for an invoice's closing block. Process separates its lines and then runs the subclass's
 * FindNetValue. FindE pulls values out of Text with a pattern the subclass supplies. cult and
 * ecult are the first two cultures from GetCult, by default el-GR and en-US.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace com.bratanix
{
    public abstract class FooterDataBase : BaseData
    {
        protected readonly CultureInfo cult;
        protected readonly CultureInfo ecult;

        private readonly char[] delim = new char[] { ';' };

        /// <summary>
        /// Allows surrounding spaces, a leading sign, a decimal point and group separators, but no
        /// currency symbol or exponent.
        /// </summary>
        protected const NumberStyles allowedStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;

        protected abstract void FindNetValue();

        protected abstract string GetEPattern();

        public decimal? NetValue { get; protected set; }

        public decimal? Discount { get; protected set; }

        public decimal? Vat { get; protected set; }

        public decimal? GrandTotal { get; protected set; }

        protected virtual CultureInfo[] GetCult() => new CultureInfo[]
            {CultureInfo.GetCultureInfo("el-GR"), CultureInfo.GetCultureInfo("en-US")};

        public FooterDataBase() : base()
        {
            var cults = GetCult();
            cult = cults[0];
            ecult = cults[1];
        }

        public override void Process(BaseData b = null)
        {
            base.Process(b);
            FindNetValue();
        }

        public string[] FindE()
        {
            string pattern = GetEPattern();
            string[] vals = new string[0];
            foreach (Match m in Regex.Matches(Text, pattern, RegexOptions.Singleline))
            {
                // Only the first match is used; its first group is split on semicolons and each
                // piece trimmed, so " a ; b;" gives "a", "b" and "". No match leaves an empty
                // array.
                if (m.Groups != null && m.Groups.Count > 1)
                    vals = m.Groups[1].Value.Split(delim);
                for (int i = 0; i < vals.Length; i++)
                    vals[i] = vals[i].Trim();
                break;
            }
            return vals;
        }
    }
}
