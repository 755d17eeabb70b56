/*
 * Plain data classes that store answers are deserialized into. The version answer adds server
 * version, package name, file date and size, and MD5, SHA-1 and SHA-512 values to the base fields,
 * all kept as strings.
 */
using Pelneto.Core;

namespace JalroNex.CytaviaStore
{
    // zbog desrilizacije property-ji su public
    public class CytaviaStoreAnswerBaseDTO
    {
        public string packet;
        public string build;
        public string ts;
        public string client_version;
        public string error;
        public string protocol_version;
    }


    public class CytaviaStoreVersionAnswerDTO : CytaviaStoreAnswerBaseDTO
    {
        public string server_version;
        public string packet_name;
        public string file_date;
        public string file_size;
        public string md5;
        public string sha1;
        public string sha512;
    }
}
