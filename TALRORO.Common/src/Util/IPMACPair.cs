/*
 * Holds an IP string and a MAC address string as a plain pair with a text form.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;


namespace TALRORO.Common.Util
{
    public class IPMACPair
    {
        public string IP;
        public string MACAddress;

        /// <summary>
        /// Joins the two with a hyphen, IP first; a null field adds nothing to the text.
        /// </summary>
        public override string ToString()
        {
            return IP + "-" + MACAddress;
        }
    }
}
