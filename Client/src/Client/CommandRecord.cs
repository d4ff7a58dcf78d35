/*
 * Struct holding a ServerCommand and a complete flag as public fields.
 */
namespace Client
{
    public struct CommandRecord
    {
        public ServerCommand cmd;
        public bool complete;
    }
}
