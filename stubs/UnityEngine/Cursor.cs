// Stand-in for Unity's Cursor: keeps whether the system cursor is shown; nothing is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        static Cursor() { PlayerLoop.Resetting += () => visible = true; }

        public static bool visible { get; set; } = true;
    }
}
