/*
 * Loads an assembly by its display name once in the constructor, then reads its title attribute
 * and its file-version attribute from it. The version can be cut down to a requested number of
 * dot-separated parts.
 */
using System;
using System.Reflection;

namespace TALRORO.Common.Classes
{
    /// <summary>
    /// Чйап AssemblyInfomation
    /// ЙІФм.МЏКЯжаЕФdllЕФРржаЕФAssemblyNameжаЛёШЁдкvsЯждкЯдЪОЕФTitle,CompanyРрЕФаХЯЂ
    /// </summary>
    public class AssemblyInfomation
    {
        Assembly assembly;
        /// <summary>
        /// assemblynameЮЊStseationView.UI
        /// </summary>
        /// <param name="assemblyname"></param>
        public AssemblyInfomation(string assemblyname)
        {
            // Assembly.Load throws if this name cannot be resolved, so a bad name fails at
            // construction rather than in the getters.
            assembly = Assembly.Load(new AssemblyName(assemblyname));

        }
        /// <summary>
        /// ЛёШЁdllАќАцБОаХЯЂ
        /// </summary>
        public string GetTitleAttribute()
        {
            AssemblyTitleAttribute aa = null;

            aa = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), true)[0] as AssemblyTitleAttribute;
            return (aa.Title);
        }

        /// <summary>
        /// Чйап GetVersionAttribute
        /// ЙІФм  ЛёШЁЯЕЭГАцБО
        /// </summary>
        /// <returns></returns>
        public string GetVersionAttribute(int bitCount = 4)
        {
            AssemblyFileVersionAttribute aa = null;
            aa = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)[0] as AssemblyFileVersionAttribute;
            string version = aa.Version;
            for (int i = 4; i > bitCount && bitCount >= 1;i-- )
                version = version.Substring(0, version.LastIndexOf('.'));
            return version;
        }
    }
}
