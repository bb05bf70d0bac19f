using System;

namespace Intel.CommonTools
{
    /// <summary>
    /// Event data carrying one value, such as the new pane caption or whether the editor notes
    /// need updating.
    /// </summary>
    public class TEventAtgs<T> : EventArgs
    {
        public TEventAtgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
