/*
 * Delegate type that takes one DownloadState value and returns nothing.
 */
namespace Client
{
    public delegate void ProgressDelegate(DownloadState ds);
}
