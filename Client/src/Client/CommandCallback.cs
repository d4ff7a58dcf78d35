/*
 * Delegate type that takes one ServerCommand and returns nothing.
 */
namespace Client
{
    public delegate void CommandCallback(ServerCommand cmd);
}
