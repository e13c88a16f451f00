using System.Drawing;

namespace ResXer.Entities {
    /// <summary>
    /// Eingebettete Grafik.
    /// </summary>
    internal class ResXEmbeddedBitmapItem : ResXItem {
        public Image Bitmap { get; set; }
    }
}
