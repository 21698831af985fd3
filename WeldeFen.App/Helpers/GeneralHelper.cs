using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WeldeFen.App.Helpers;

public static class GeneralHelper
{
    /// <summary>
    /// Renders the element at its current size into a bitmap.
    /// </summary>
    public static BitmapSource CaptureScreenshot(FrameworkElement element)
    {
        var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
        bitmap.Render(element);
        return bitmap;
    }
}
