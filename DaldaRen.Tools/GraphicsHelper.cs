/*
 * Tells MergePOIImage whether a GDI+ pixel format belongs to the set that is redrawn onto a fresh
 * 32-bit canvas before drawing.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DaldaRen.Tools
{
    public class GraphicsHelper
    {

        private static PixelFormat[] indexedPixelFormats = { PixelFormat.Undefined, PixelFormat.Undefined,
                                                             PixelFormat.Format16bppArgb1555, PixelFormat.Format1bppIndexed,
                                                             PixelFormat.Format4bppIndexed,   PixelFormat.Format8bppIndexed };
        /// <summary>
        /// Linear scan with Equals over indexedPixelFormats: true on the first match, false
        /// otherwise.
        /// </summary>
        public static bool IsPixelFormatIndexed(PixelFormat imgPixelFormat)
        {
            foreach (PixelFormat pf in indexedPixelFormats)
            {
                if (pf.Equals(imgPixelFormat)) return true;
            }
            return false;
        }
    }
}
