/*
 * Groups one header's address parts as public string fields, each null until assigned.
 */
namespace com.bratanix
{
    public struct HeaderAddr
    {
        public string country;
        public string city;
        public string zip;
        public string street;
        public string no;
        public string company;
        public string receiver;
        public string otherdata;
    }


}
