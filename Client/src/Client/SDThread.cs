/*
 * Struct of three signed positions and an unsigned width and height.
 */
namespace Client
{
    public struct SDThread
    {
        public int PosX;
        public int PosY;
        public int PosZ;
        public uint Width;
        public uint Height;
    }
}
