/*
 * Collects raw text lines and prepares them for parsing. AddLine stores each line and appends it
 * to Text. Process then splits the lines into word arrays and makes a copy trimmed of blank edge
 * lines. Last, it settles LineE, taking it from the passed object or, for a footer, from the
 * footer's own text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.bratanix
{
    public abstract class BaseData
    {
        protected List<string> lines;

        protected List<string> spacelessLines;

        protected List<string[]> wordsList;

        protected string text;

        public string[] LineE { get; protected set; }

        public abstract Method Method { get; }

        public string Text => text;

        public void AddLine(string line)
        {
            lines.Add(line);
            // No separator is added, so in Text one line runs straight into the next.
            text += line;
        }

        public BaseData()
        {
            lines = new List<string>();
            Initialise();
        }

        public virtual void Process(BaseData b = null)
        {
            Separate();
            if (b != null && b.LineE != null)
                LineE = b.LineE;
            else if (this is FooterDataBase f)
                LineE = f.FindE();
            else
                LineE = null;
        }

        private void Initialise()
        {
            spacelessLines = lines.ToList();
            wordsList = new List<string[]>();
        }

        protected void Separate()
        {
            Initialise();
            // reduce the starting lines that are empty from the function's point of view
            for (int i = 0; i < spacelessLines.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(spacelessLines[i]))
                {
                    if (i <= 0)
                        break;
                    // Example: for "", " ", "abc" the first non-blank index is 2, so two entries
                    // go; an all-blank list is left as is.
                    spacelessLines.RemoveRange(0, i);
                    break;
                }
            }

            // reduce the ending lines that are empty from the function's point of view
            for (int i = spacelessLines.Count - 1; i >= 0; i--)
            {
                if (!string.IsNullOrWhiteSpace(spacelessLines[i]))
                {
                    // Example: three lines with the last non-blank at index 0 give removeCount 2,
                    // dropping indexes 1 and 2.
                    int removeCount = (spacelessLines.Count - 1 - i);
                    if (removeCount <= 0)
                        break;
                    spacelessLines.RemoveRange(i + 1, removeCount);
                    break;
                }
            }

            // Words come from the untrimmed lines, so wordsList keeps one entry per original line,
            // with blank lines giving empty arrays.
            for (int i = 0; i < lines.Count; i++)
            {
                string[] words = lines[i].Split(new char[] { ' ', '\t', '\r', '\f' }, StringSplitOptions.RemoveEmptyEntries);
                wordsList.Add(words);
            }
        }
    }
}
