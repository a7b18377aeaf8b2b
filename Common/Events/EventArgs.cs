namespace QUADATO.Harness.Common.Events
{
    public delegate void EventHandlerT<T>(object sender, EventArgs<T> e);

    public delegate void CancelableEventHandler<T>(object sender, CancelableEventArgs<T> e);

    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T obj)
        {
            Object = obj;
        }

        public T Object { get; }
    }

    public class CancelableEventArgs<T> : EventArgs<T>
    {
        public CancelableEventArgs(T obj) : base(obj)
        {
        }

        public bool Cancel { get; set; }
    }

    public static class EventExtension
    {
        public static void Fire<T>(this EventHandlerT<T> handler, object sender, EventArgs<T> e)
        {
            handler?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns whether a handler cancelled.
        /// </summary>
        public static bool Fire<T>(this CancelableEventHandler<T> handler, object sender, CancelableEventArgs<T> e)
        {
            handler?.Invoke(sender, e);
            return e.Cancel;
        }
    }
}
