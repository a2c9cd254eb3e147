namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// The pop-up templates of PopUpManager: one for information, one for warnings.
    /// </summary>
    public enum PopUpType
    {
        Information,
        Warning
    }
}
