namespace TALRORO.Common.Classes
{
    /// <summary>
    /// The 0x99xx ids fall in the Win32 WM_APP range (0x8000–0xBFFF), set aside for private
    /// application messages. Sender and receiver must agree on these values.
    /// </summary>
    public class CustomMessage
    {
        #region УЖОйаЭ
        /// <summary>
        /// ШежОФЃПщЯћЯЂЁЃ
        /// </summary>
        public const int WM_LogForm = 0x9901;
        /// <summary>
        /// зме§ШЙЗНпижЦЧаЛЛЕНзЂВснYУцЛђЕижЗЕШУцАхЯћЯЂЁЃWParam=0ЃЌlParam=0ЃЌI:
        /// </summary>
        public const int WM_MainForm = 0x9902;
        /// <summary>
        /// жїесЯћЯЂЃЌШчИгЕижЗЯЕЭГИлBoxLisHreset
        /// </summary>
        public const int WM_FormMain = 0x9903;
        /// <summary>
        /// ЭЫГігІгУГЬађЯћЯЂЁЃ
        /// </summary>
        public const int WM_Exitapp = 0x9904;
        /// <summary>
        /// ЦСФЛЯТЗНЛЦКйЯћЯЂгУгкХаЖ№ЦСФЛЕФздЖЏЛЛзхЁЃ
        /// </summary>
        public const int WM_ScreenControl = 0x9905;
        /// <summary>
        /// ЕиЭМШЙЗНЪЕЪБЪгЦЕНчУцЯћЯЂЁЃ
        /// </summary>
        public const int WM_COPYDATA_CODEC = 0x9906;//ЕиЭМНчУц
        /// <summary>
        /// Window search and restore 
        /// </summary>
        public const int WM_Window_Restore = 0x9907;
        
        #endregion

        #region ЯЕЭГаЭ

        /// <summary>
        /// System-defined Win32 ids. They must keep these exact values because the system sends
        /// them.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;//ДАПкМфЪ§ОнгГЩф
        public const int WM_DISPLAYCHANGE = 0x007E;//ЯдЪОЗжБцТЪИФБф

        #endregion
    }
}
