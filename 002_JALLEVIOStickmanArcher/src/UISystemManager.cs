using System.Collections.Generic;

/// <summary>
/// The window list: the screens and dialogs in the order they were opened. A screen can be put on
/// the list without being shown; it opens when the windows above it have closed.
/// </summary>
public static class UISystemManager
{
    private static readonly List<UISystemScreen> windows = new List<UISystemScreen>();

    public static List<UISystemScreen> Windows => windows;

    public static void Open(UISystemScreen screen)
    {
        windows.RemoveAll(window => window == null);
        windows.Remove(screen);
        windows.Add(screen);
        screen.OpenWindow();
    }

    /// <summary>
    /// Closing the top window shows the one under it again if that one is not open. A window with
    /// others above it only closes: it stays on the list until they have closed.
    /// </summary>
    public static void Close(UISystemScreen screen)
    {
        bool wasTop = windows.Count > 0 && windows[windows.Count - 1] == screen;
        if (wasTop)
        {
            windows.Remove(screen);
        }
        windows.RemoveAll(window => window == null);
        screen.CloseWindow();
        if (wasTop && windows.Count > 0 && windows[windows.Count - 1].CurrentState == UISystemScreen.States.Closed)
        {
            windows[windows.Count - 1].Show();
        }
    }
}
