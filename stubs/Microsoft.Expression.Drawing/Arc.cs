// Stand-in for the Arc shape of Blend's Microsoft.Expression.Drawing library: a filled pie slice
// from StartAngle to EndAngle (degrees, 0 at the top, clockwise) in the element's bounds.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        /// <summary>
        /// This stub always draws a slice filled to the centre and has no ArcThickness, unlike
        /// Blend's Arc, whose ArcThickness narrows the shape to a band along its edge.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                double radius = Math.Max(0, Math.Min(RenderSize.Width, RenderSize.Height) / 2 - StrokeThickness / 2);
                Point center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                double sweep = EndAngle - StartAngle;
                if (Math.Abs(sweep) >= 360)
                {
                    return new EllipseGeometry(center, radius, radius);
                }
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(center, true, true);
                    context.LineTo(PointAt(center, radius, StartAngle), true, false);
                    context.ArcTo(PointAt(center, radius, EndAngle), new Size(radius, radius), 0, Math.Abs(sweep) > 180,
                        sweep >= 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// The shape takes the size its parent gives it, as an ellipse does.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = Stroke == null ? null : new Pen(Stroke, StrokeThickness);
            drawingContext.DrawGeometry(Fill, pen, DefiningGeometry);
        }

        private static Point PointAt(Point center, double radius, double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }
    }
}
