/*
 * Stages of an AssetRequest: Send sets InProgress, and Execute ends at Success or Error.
 */
namespace Quadanor.Core.WebServices
{
    public enum AssetRequestStatus
    {
        None,
        InProgress,
        Success,
        Error
    }
}
