/*
 * Event arguments that carry only whether some work succeeded.
 */
using System;

namespace TALRORO.Common.Data.Camera
{
    public class WorkMessage : EventArgs
    {
        public bool IsSuccess { get;set;}
    }
}
