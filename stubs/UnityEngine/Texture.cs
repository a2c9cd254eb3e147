// Stand-in for Unity's textures: a Texture2D keeps its size, read from the PNG or JPEG data given to LoadImage (decoded with StbImageSharp), and its pixels (MaterialProperties.cs); nothing is drawn.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of the decoded image; false, with the size kept, when the data is no image.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            return true;
        }
    }
}
