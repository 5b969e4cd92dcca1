/*
 * Writes a WPF visual to a PNG file: the visual is painted through a brush into a drawing, the
 * drawing is rendered into a bitmap, and the bitmap is encoded.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CommonNamespace
{
    static class ImageSaver
    {
        /// <summary>
        /// Renders the visual stretched to width x height pixels and writes it as a PNG file.
        /// </summary>
        public static void SaveControlImage(Visual visual, int width, int height, string fileName)
        {
            DrawingVisual drawing = new DrawingVisual();
            using (DrawingContext context = drawing.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(visual), null, new Rect(0, 0, width, height));
            }
            // At 96 dpi one device-independent unit is one pixel, so the width x height rectangle
            // drawn above fills this bitmap exactly.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(drawing);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // File.Create replaces any existing file of that name.
            using (FileStream stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }
    }
}
