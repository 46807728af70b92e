/*
 * Exposes one shared AppResource instance through an instance property, so every LocalizedStrings
 * object hands out the same resources.
 */
using TALRORO;
using TALRORO.Common;
using TALRORO.WindowsMobile;
using TALRORO.WindowsMobile.Resource;
using ImageTools.IO.Gif;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
namespace TALRORO.WindowsMobile.Resource{
    public class LocalizedStrings{
        public LocalizedStrings(){
        }
        /// <summary>
        /// Static and created once with the type, so each LocalizedStrings instance reads this one
        /// object instead of building its own.
        /// </summary>
        private static TALRORO.WindowsMobile.Resource.AppResource localizedresources = new TALRORO.WindowsMobile.Resource.AppResource();
        public TALRORO.WindowsMobile.Resource.AppResource Localizedresources { get {
                return localizedresources;
            } }
    }
}
