/*
 * Splits an invoice's text lines into a header, item packets and a footer. The subclass's
 * GetLineData spots the lines that start a packet, and GetPacket wraps them. The constructor picks
 * the encoding and calls MakeChildren, which has to create Header, Footer and Packets because
 * Process uses them without null checks.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.bratanix
{
    public abstract class InvoiceBase
    {
        private string encoding;

        public string Encoding
        {
            get => encoding;
            protected set => encoding = value;
        }
        public string FilePath { get; private set; }
        public string Hash { get; private set; }

        public byte[] SourceData { get; private set; }

        public HeaderDataBase Header { get; protected set; }
        public FooterDataBase Footer { get; protected set; }

        public List<PacketBase> Packets { get; protected set; }

        protected abstract Method Method { get; }

        public InvoiceBase(string encoding = null)
        {
            if (encoding == null)
            {
                // An explicit encoding wins, then the Worker.DefaultEncodings entry for Method,
                // then the resource value when that entry is missing or null.
                if (!Worker.DefaultEncodings.TryGetValue(Method, out string defaultEncoding) || defaultEncoding == null)
                {
                    defaultEncoding = Properties.Resources.ENC1253;
                }
                this.encoding = defaultEncoding;
            }
            else
                this.encoding = encoding;
            MakeChildren();
        }

        public void InitFields(string filepath, byte[] sourceData, string hash)
        {
            FilePath = filepath;
            SourceData = sourceData;
            Hash = hash;
        }

        public void Process(string[] lines)
        {
            bool inPacket = false;
            // separate the information
            for (int i = 0; i < lines.Length; i++)
            {
                LineDataBase d = GetLineData(lines[i]);
                if (d.error)
                {
                    // inPacket is true while the previous line started or extended a packet.
                    if (Packets.Count > 0 && inPacket && !string.IsNullOrWhiteSpace(lines[i]))
                        Packets.Last().AddLine(lines[i]);
                    else
                    {
                        // A blank line ends the current packet. After that, non-item lines go to
                        // the header only while no packet exists; otherwise the loop skips them.
                        inPacket = false;
                        if (Packets.Count <= 0)
                            Header.AddLine(lines[i]);
                    }
                }
                else
                {
                    d.fileLine = i;

                    PacketBase packet = GetPacket(d);
                    packet.AddLine(lines[i]);
                    Packets.Add(packet);
                    inPacket = true;
                }
            }
            if (Packets.Count > 0)
            {
                // The footer takes the lines from the last packet's FileLine plus its Count to the
                // end; with no packets it gets no lines and is not processed.
                for (int i = Packets.Last().FileLine + Packets.Last().Count; i < lines.Length; i++)
                {
                    Footer.AddLine(lines[i]);
                }
                Footer.Process();
            }
            // The footer runs first so the header can copy its LineE.
            Header.Process(Footer);
            
            foreach(PacketBase packet in Packets) {
                packet.Process();
            }
        }

        protected abstract void MakeChildren();

        public abstract LineDataBase GetLineData(string line);

        public abstract PacketBase GetPacket(LineDataBase result);
    }
}
