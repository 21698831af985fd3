/*
 * Renders a LiveCharts cartesian chart into a PDF container as SVG. The chart is drawn off screen
 * onto a Skia SVG canvas backed by a memory stream, the SVG is written to a file, and the
 * container loads it from that file.
 */
using LiveChartsCore.SkiaSharpView.SKCharts;
using LiveChartsCore.SkiaSharpView.WPF;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using SkiaSharp;
using System;
using System.IO;

namespace Weldefen.Plugins.Export.Plugins.Concrete
{
    public static class ContainerExtensions
    {
        public static void DrawChart(this IContainer container, CartesianChart chart, int width = 900, int height = 600)
        {
            using (MemoryStream svgStream = new MemoryStream())
            {

                var skChart = new SKCartesianChart(chart)
                {
                    Width = width,
                    Height = height
                };

                var skCanvas = SKSvgCanvas.Create(SKRect.Create(skChart.Width, skChart.Height), svgStream);


                skChart.DrawOnCanvas(skCanvas);

                // Disposing the SVG canvas completes the SVG document in the stream. Copying
                // before this would give incomplete markup.
                skCanvas.Dispose();

                // Rewinds after writing, otherwise CopyTo would start at the end and copy nothing.
                svgStream.Position = 0;
                // The path is relative to the working directory. FileMode.Create truncates an
                // existing file, so each call replaces the SVG of the previous chart.
                FileStream fileStream = new FileStream("cartesianChart.svg", FileMode.Create);
                svgStream.CopyTo(fileStream);
                fileStream.Close();



                container.Svg("cartesianChart.svg");

            }
        }
    }
}
