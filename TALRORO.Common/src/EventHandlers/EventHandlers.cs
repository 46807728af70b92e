/*
 * Delegate signatures that pair a sender object with an argument value, and the two generic ones
 * let each caller choose the payload type T.
 */
using TALRORO.Common.Enums;

namespace TALRORO.Common.EventHandlers
{
    public delegate void TEventHanlder<T>(object sender, TEventArgs<T> e);

    public delegate void NotificationEventHandler(object sender, NotificationType e);
    public delegate void MyPropertyChangedEventHanlder<T>(object sender, MyPropertyChangedEventArgs<T> e);

    public delegate void CancelEventHandler(object sender, CancelEventArg arg);
}
