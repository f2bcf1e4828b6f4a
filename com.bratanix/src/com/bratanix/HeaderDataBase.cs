/*
 * Base for an invoice's opening block. base.Process separates the lines and takes LineE from the
 * given footer. Process then asks the subclass for the two Afm values, scans the lines for a date
 * and time, and asks for the invoice number and addresses. A subclass may give a prefix that the
 * date must follow.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace com.bratanix
{
    public abstract class HeaderDataBase : BaseData
    {
        protected abstract void FindAddresses();

        protected abstract (string Issuer, string Invoicee) FindAfms();
        protected abstract string FindInvNum();

        public string IssuerAfm { get; private set; }
        public string Afm { get; private set; }
        public HeaderAddr Addr { get; protected set; }
        public HeaderAddr DelvAddr { get; protected set; }

        public HeaderDataBase() : base()
        {
            Addr = new HeaderAddr();
            DelvAddr = new HeaderAddr();
        }

        public DateTime? InvoiceDate { get; private set; }

        public string InvoiceNumber { get; private set; }

        protected virtual string GetDatePrefix() => null;

        public override void Process(BaseData b = null)
        {
            base.Process(b);
            (string Issuer, string Invoicee) afms = FindAfms();
            IssuerAfm = afms.Issuer;
            Afm = afms.Invoicee;

            string prefix = GetDatePrefix();
            InvoiceDate = FindDate(prefix, null);
            InvoiceNumber = FindInvNum();
            FindAddresses();
        }

        private DateTime? FindDate(string prefix = null, string postfix = null)
        {
            DateTime? dateResult = null;
            DateTime? timeResult = null;
            if (prefix != null)
                prefix = prefix + @"\s+";
            if (postfix != null)
                postfix = @"\s+" + postfix;
            // \2 makes both separators the same, so 5/3/2021 matches but 5/3-2021 does not; the
            // year has two or four digits.
            Regex dateRegex = new Regex(prefix + @"(\b\d{1,2}([\/\.-])\d{1,2}\2(?:19|20)?\d{2}\b)" + postfix, RegexOptions.IgnoreCase);
            Regex timeRegex = new Regex(@"\b\d{1,2}:[0-5][0-9](:[0-5][0-9])?\b", RegexOptions.IgnoreCase);
            // Date and time each keep their first parsable match, so they may come from different
            // lines; the scan stops once both are found.
            for (int i = 0; i < lines.Count; i++)
            {
                if (dateResult == null)
                {
                    for (Match m = dateRegex.Match(lines[i]); m.Success; m = m.NextMatch())
                    {
                        if (m.Groups != null && m.Groups.Count > 1)
                        {
                            string value = m.Groups[1].Value;
                            // Printouts put the day first, whatever the machine's culture.
                            if (DateTime.TryParse(value, CultureInfo.GetCultureInfo("el-GR"), DateTimeStyles.None, out DateTime dt))
                            {
                                dateResult = dt;
                                break;
                            }
                        }
                    }
                }
                if (timeResult == null)
                {
                    for (Match m2 = timeRegex.Match(lines[i]); m2.Success; m2 = m2.NextMatch())
                    {
                        // Only the time of day of this result is used, so the date it carries does
                        // not matter.
                        if (DateTime.TryParse(m2.Value, out DateTime dt2))
                        {
                            timeResult = dt2;
                            break;
                        }
                    }
                }

                if (dateResult != null && timeResult != null)
                    break;
            }
            // Example: 12/03/2021 and 14:30 give 12 March 2021 14:30; without a time the date is
            // returned at midnight, and without a date the result is null.
            if (dateResult == null)
                return null;
            else if (timeResult == null)
                return dateResult;
            else
                return dateResult.Value.Date.Add(timeResult.Value.TimeOfDay);
        }

        protected bool IsAfmValid(string afm)
        {
            bool result = false;
            if (!string.IsNullOrWhiteSpace(afm))
            {
                afm = afm.Trim();
                int len = afm.Length;
                if (len == 9 || len == 11)
                {
                    // For 11 characters only the last nine must parse, so XX123456789 passes; 9
                    // characters must parse whole.
                    if (long.TryParse(afm.Length == 11 ? afm.Substring(2, 9) : afm, out _))
                        result = true;
                }
            }
            return result;
        }
    }
}
