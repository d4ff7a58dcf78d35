/*
 * Four lowercase markup tag kinds numbered 0 to 3.
 */
namespace Client
{
    public enum eMarkupTag
    {
        color = 0,
        a = 1,
        text = 2,
        xml = 3
    }
}
