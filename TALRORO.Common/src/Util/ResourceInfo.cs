/*
 * Plain data holder pairing a read time with two string-keyed dictionaries.
 */
using System;
using System.Collections.Generic;

namespace TALRORO.Common.Util
{
    class ResourceInfo
    {
        public DateTime LastReadTime { get; set; }
        /// <summary>
        /// Neither dictionary is initialized here, so both stay null until assigned.
        /// </summary>
        public Dictionary<string, string> DictContainer { get; set; }
        public Dictionary<string, DateTime> ResourceFiles { get; set; }
    }
}
