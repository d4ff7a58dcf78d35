/*
 * Pairs a set of call names with one color, replacing the given integer's alpha byte with 255.
 */
using System.Drawing;

namespace Client
{
    public class ColorKeys
    {
        public ColorKeys(int color, string[] calls)
        {
            this.Color = Color.FromArgb(255, Color.FromArgb(color));
            this.Calls = calls;
        }

        public Color Color { get; private set; }

        public string[] Calls { get; private set; }
    }
}
