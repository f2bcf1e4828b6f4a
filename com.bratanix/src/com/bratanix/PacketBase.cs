/*
 * Collects text lines for one parsed record and ties them to that record's data and method, which
 * the constructor copies from the record; subclasses fill the lines in Process.
 */
using System;
using System.Collections.Generic;

namespace com.bratanix
{
    public enum Method
    {
        Inca,
        Decathlon,
        /// <summary>
        /// Inca and Decathlon take 0 and 1; this value is set apart at 2000.
        /// </summary>
        HomeGuru=2000
    }
    public enum Vat
    {
        Vat1 = 24,
        Vat2 = 13,
        Vat3 = 6,
        Vat4 = 17,
        Vat5 = 9,
        Vat6 = 4,
        Vat7 = 0,
        Vat8 = -1
    }
    public abstract class PacketBase
    {
        protected List<string> lines;
        public List<string> Lines { get => lines; }
        /// <summary>
        /// Joins with a single newline, so no newline follows the last line.
        /// </summary>
        public string Text => String.Join("\n", lines.ToArray());
        public int FileLine { get => Data.fileLine; }

        /// <summary>
        /// Set once when the object is built, not when lines are added or processed.
        /// </summary>
        public DateTime Date { get; } = DateTime.Now;

        public int Count { get { return lines.Count; } }
        public LineDataBase Data { get; }


        public Method Method { get; }

        public PacketBase(LineDataBase result)
        {
            this.Method = result.Method;
            lines = new List<string>();
            Data = result;
        }
        public void AddLine(string line)
        {
            lines.Add(line);
        }

        // Each method should provide it's method of setting the data
        // The Invoice class doesn't know how the Logic class sets
        public abstract void Process();
    }
}
