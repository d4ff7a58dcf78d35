/*
 * Numbered stage entity kinds: stage button, independent button and separator.
 */
namespace Client.Controls
{
    public enum StageEntityType
    {
        StageButton = 0,
        IndependentButton = 1,
        Separator = 2
    }
}
