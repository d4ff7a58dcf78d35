/*
 * Delegate signatures for update-check results, error messages and completed downloads given by
 * file path.
 */
namespace LANLETRA.GDTControls.Updater
{
    public delegate void OnCheckUpdateEventHandler(bool updateNeeded, LANLETRAUpdater lanletraUpdater);
    public delegate void OnErrorEventHandler(string errorMsg);
    public delegate void OnDownloadCompleteEventHandler(string filePath);
}
