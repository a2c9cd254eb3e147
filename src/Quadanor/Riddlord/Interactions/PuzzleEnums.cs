namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// The local axis a rotating part turns about.
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z
    }

    /// <summary>
    /// The two kinds of parts of the colour flower's body: seven spheres go in first, then the planes.
    /// </summary>
    public enum ColorFlowerElementType
    {
        Sphere,
        Plane
    }

    /// <summary>
    /// The colours that rays and sockets are matched by.
    /// </summary>
    public enum PuzzleColor
    {
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Violet
    }
}
