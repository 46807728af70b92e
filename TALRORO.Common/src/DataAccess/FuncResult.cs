/*
 * Carries one call's success flag, typed value, message, optional stream, and numeric server
 * status to a callback.
 */
using System.IO;

namespace TALRORO.Common.DataAccess
{
    /// <summary>
    /// Function call result
    /// </summary>
    public class FuncResult<T>
    {
        public bool Result;
        public T ObjValue;
        public string Description;
        public Stream GotDataToServer;
        public int status;
    }
}
