/*
 * Holds one IP lookup result: the address, its numeric form and version, country, ISP, and the
 * response code and message.
 */
namespace BrivaFen.Models
{
    public class IPInfo
    {
        public string ip { set; get; }
        public string ip_number { set; get; }
        public int ip_version { set; get; }
        public string country_name { set; get; }
        public string country_code2 { set; get; }
        public string isp { set; get; }
        public string response_code { set; get; }
        public string response_message { set; get; }
    }
}
