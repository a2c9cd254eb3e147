// Stand-in for the SRDebugger debug panel: SRDebug.Instance keeps whether its panel is shown; nothing is drawn.
public sealed class SRDebug
{
    public static SRDebug Instance { get; } = new SRDebug();

    static SRDebug() { UnityEngine.PlayerLoop.Resetting += () => Instance.IsDebugPanelVisible = false; }

    public bool IsDebugPanelVisible { get; private set; }

    public void ShowDebugPanel() { IsDebugPanelVisible = true; }

    public void HideDebugPanel() { IsDebugPanelVisible = false; }
}
