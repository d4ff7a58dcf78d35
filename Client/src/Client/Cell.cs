using System.Drawing;

namespace Client
{
    /// <summary>
    /// One cell of the register table whose text is drawn in a given colour: red for a value the
    /// last debugger step changed, black otherwise. CodeViewer knows it as CVCell.
    /// </summary>
    public class Cell
    {
        public Cell(uint row, uint column, Color color)
        {
            Row = row;
            Column = column;
            Color = color;
        }

        public uint Row { get; private set; }

        public uint Column { get; private set; }

        public Color Color { get; private set; }
    }
}
