using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace CommonNamespace
{
    /// <summary>
    /// A busy sign: a three-quarter ring turning once a second for as long as it exists.
    /// </summary>
    public class CircularProgressBar : UserControl
    {
        private const double SIZE = 40;
        private const double THICKNESS = 4;

        public CircularProgressBar()
        {
            double r = (SIZE - THICKNESS) / 2;
            double c = SIZE / 2;
            // From the top of the ring clockwise to its left side.
            PathFigure figure = new PathFigure(new Point(c, c - r),
                new PathSegment[] { new ArcSegment(new Point(c - r, c), new Size(r, r), 0, true, SweepDirection.Clockwise, true) }, false);
            RotateTransform rotate = new RotateTransform(0, c, c);
            Path arc = new Path();
            arc.Width = arc.Height = SIZE;
            arc.Data = new PathGeometry(new PathFigure[] { figure });
            arc.Stroke = Brushes.SteelBlue;
            arc.StrokeThickness = THICKNESS;
            arc.StrokeStartLineCap = arc.StrokeEndLineCap = PenLineCap.Round;
            arc.RenderTransform = rotate;
            Content = arc;

            DoubleAnimation turn = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(1)));
            turn.RepeatBehavior = RepeatBehavior.Forever;
            rotate.BeginAnimation(RotateTransform.AngleProperty, turn);
        }
    }
}
