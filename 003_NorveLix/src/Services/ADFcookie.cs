/*
 * Holds one process-wide cookie container that any code can read or replace.
 */
using System.Net;

namespace NorveLix.Services
{
    public static class ADFcookie 
    {
        public static CookieContainer Rescookie
        {
            get;
            set;
        }
    }
}
