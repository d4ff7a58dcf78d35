/*
 * Carries the single float value that JogControl reports through its ValueChanged event.
 */
using System;

namespace Client.Controls
{
    public class JogControlValueEventArgs : EventArgs
    {
        private float value;

        public JogControlValueEventArgs(float value)
        {
            this.value = value;
        }

        public float Value
        {
            get { return value; }
        }
    }
}
