// Small working replacement for LiveChartsCore.SkiaSharpView.WPF's CartesianChart (that package is not served here):
// a WPF element holding Series, XAxes and YAxes that draws them by handing itself on to
// LiveChartsCore.SkiaSharpView's in-memory SKCartesianChart; the other chart settings are that chart's defaults.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.Motion;
using LiveChartsCore.Painting;
using LiveChartsCore.SkiaSharpView.SKCharts;
using LiveChartsCore.VisualElements;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    public class CartesianChart : FrameworkElement, ICartesianChartView
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart),
            new FrameworkPropertyMetadata(Array.Empty<ISeries>(), FrameworkPropertyMetadataOptions.AffectsRender, OnSeriesChanged));

        public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(
            nameof(XAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(
            nameof(YAxes), typeof(IEnumerable<ICartesianAxis>), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        // Holds the settings this control does not take as properties of its own.
        private readonly SKCartesianChart _settings = new SKCartesianChart();

        public IEnumerable<ISeries> Series
        {
            get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IEnumerable<ICartesianAxis> XAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(XAxesProperty) ?? _settings.XAxes;
            set => SetValue(XAxesProperty, value);
        }

        public IEnumerable<ICartesianAxis> YAxes
        {
            get => (IEnumerable<ICartesianAxis>)GetValue(YAxesProperty) ?? _settings.YAxes;
            set => SetValue(YAxesProperty, value);
        }

        // The view models change the series' values in place; as in the package, each change redraws the chart.
        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (CartesianChart)d;
            foreach (var series in e.OldValue as IEnumerable<ISeries> ?? Array.Empty<ISeries>())
            {
                if (series.Values is INotifyCollectionChanged values) values.CollectionChanged -= chart.OnValuesChanged;
            }
            foreach (var series in e.NewValue as IEnumerable<ISeries> ?? Array.Empty<ISeries>())
            {
                if (series.Values is INotifyCollectionChanged values) values.CollectionChanged += chart.OnValuesChanged;
            }
        }

        private void OnValuesChanged(object sender, NotifyCollectionChangedEventArgs e) => ((IChartView)this).Invalidate();

        /// <summary>
        /// Each render draws one still image of the chart at its current size, so there are no
        /// animations, hover tooltips, legends reacting to the pointer, or zoom and pan; the
        /// package's chart draws through a live Skia element that handles these.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            var width = (int)ActualWidth;
            var height = (int)ActualHeight;
            if (width < 1 || height < 1)
            {
                return;
            }

            var chart = new SKCartesianChart(this) { Width = width, Height = height };
            using var image = chart.GetImage();
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(data.ToArray());
            bitmap.EndInit();
            drawingContext.DrawImage(bitmap, new Rect(0, 0, width, height));
        }

        // The rest of ICartesianChartView is handed on to the settings chart.
        CartesianChartEngine ICartesianChartView.Core => _settings.Core;
        IEnumerable<CoreSection> ICartesianChartView.Sections { get => _settings.Sections; set => _settings.Sections = value; }
        CoreDrawMarginFrame ICartesianChartView.DrawMarginFrame { get => _settings.DrawMarginFrame; set => _settings.DrawMarginFrame = value; }
        ZoomAndPanMode ICartesianChartView.ZoomMode { get => _settings.ZoomMode; set => _settings.ZoomMode = value; }
        FindingStrategy ICartesianChartView.FindingStrategy { get => _settings.FindingStrategy; set => _settings.FindingStrategy = value; }
        double ICartesianChartView.ZoomingSpeed { get => _settings.ZoomingSpeed; set => _settings.ZoomingSpeed = value; }
        bool ICartesianChartView.MatchAxesScreenDataRatio { get => _settings.MatchAxesScreenDataRatio; set => _settings.MatchAxesScreenDataRatio = value; }
        LvcPointD ICartesianChartView.ScalePixelsToData(LvcPointD point, int xAxisIndex, int yAxisIndex) => _settings.ScalePixelsToData(point, xAxisIndex, yAxisIndex);
        LvcPointD ICartesianChartView.ScaleDataToPixels(LvcPointD point, int xAxisIndex, int yAxisIndex) => _settings.ScaleDataToPixels(point, xAxisIndex, yAxisIndex);

        Chart IChartView.CoreChart => _settings.CoreChart;
        /// <summary>
        /// This is always false here, even in a designer; the package's chart reports whether it is
        /// running inside one.
        /// </summary>
        bool IChartView.DesignerMode => false;
        LvcColor IChartView.BackColor { get => ((IChartView)_settings).BackColor; set => ((IChartView)_settings).BackColor = value; }
        LvcSize IChartView.ControlSize => new LvcSize((float)ActualWidth, (float)ActualHeight);
        Margin IChartView.DrawMargin { get => _settings.DrawMargin; set => _settings.DrawMargin = value; }
        TimeSpan IChartView.AnimationsSpeed { get => _settings.AnimationsSpeed; set => _settings.AnimationsSpeed = value; }
        Func<float, float> IChartView.EasingFunction { get => _settings.EasingFunction; set => _settings.EasingFunction = value; }
        TimeSpan IChartView.UpdaterThrottler { get => _settings.UpdaterThrottler; set => _settings.UpdaterThrottler = value; }
        LegendPosition IChartView.LegendPosition { get => _settings.LegendPosition; set => _settings.LegendPosition = value; }
        TooltipPosition IChartView.TooltipPosition { get => _settings.TooltipPosition; set => _settings.TooltipPosition = value; }
        Paint IChartView.LegendTextPaint { get => _settings.LegendTextPaint; set => _settings.LegendTextPaint = value; }
        Paint IChartView.LegendBackgroundPaint { get => _settings.LegendBackgroundPaint; set => _settings.LegendBackgroundPaint = value; }
        double IChartView.LegendTextSize { get => _settings.LegendTextSize; set => _settings.LegendTextSize = value; }
        Paint IChartView.TooltipTextPaint { get => _settings.TooltipTextPaint; set => _settings.TooltipTextPaint = value; }
        Paint IChartView.TooltipBackgroundPaint { get => _settings.TooltipBackgroundPaint; set => _settings.TooltipBackgroundPaint = value; }
        double IChartView.TooltipTextSize { get => _settings.TooltipTextSize; set => _settings.TooltipTextSize = value; }
        bool IChartView.AutoUpdateEnabled { get => _settings.AutoUpdateEnabled; set => _settings.AutoUpdateEnabled = value; }
        CoreMotionCanvas IChartView.CoreCanvas => _settings.CoreCanvas;
        VisualElement IChartView.Title { get => _settings.Title; set => _settings.Title = value; }
        IChartLegend IChartView.Legend { get => _settings.Legend; set => _settings.Legend = value; }
        IChartTooltip IChartView.Tooltip { get => _settings.Tooltip; set => _settings.Tooltip = value; }
        IEnumerable<ChartElement> IChartView.VisualElements { get => _settings.VisualElements; set => _settings.VisualElements = value; }
        object IChartView.SyncContext { get => _settings.SyncContext; set => _settings.SyncContext = value; }
        /// <summary>
        /// These events accept handlers but never call them, while the package's chart raises them
        /// on pointer input and on each update.
        /// </summary>
        event ChartPointsHandler IChartView.DataPointerDown { add { } remove { } }
        event ChartPointHoverHandler IChartView.HoveredPointsChanged { add { } remove { } }
        event ChartPointHandler IChartView.ChartPointPointerDown { add { } remove { } }
        event ChartEventHandler IChartView.Measuring { add { } remove { } }
        event ChartEventHandler IChartView.UpdateStarted { add { } remove { } }
        event ChartEventHandler IChartView.UpdateFinished { add { } remove { } }
        event VisualElementsHandler IChartView.VisualElementsPointerDown { add { } remove { } }
        IEnumerable<ChartPoint> IChartView.GetPointsAt(LvcPointD point, FindingStrategy strategy, FindPointFor findPointFor) => _settings.GetPointsAt(point, strategy, findPointFor);
        IEnumerable<IChartElement> IChartView.GetVisualsAt(LvcPointD point) => _settings.GetVisualsAt(point);
        /// <summary>
        /// These do nothing here; the package's chart raises the matching events from them.
        /// </summary>
        void IChartView.OnDataPointerDown(IEnumerable<ChartPoint> points, LvcPoint pointer) { }
        void IChartView.OnHoveredPointsChanged(IEnumerable<ChartPoint> newItems, IEnumerable<ChartPoint> oldItems) { }
        void IChartView.OnVisualElementPointerDown(IEnumerable<IInteractable> visualElements, LvcPoint pointer) { }
        void IChartView.InvokeOnUIThread(Action action) => Dispatcher.Invoke(action);
        void IChartView.Invalidate() => Dispatcher.BeginInvoke(new Action(InvalidateVisual));
    }
}
