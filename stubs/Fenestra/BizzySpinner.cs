// Stand-in for the WPF control library Fenestra (not served here): the busy spinner.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Fenestra
{
    /// <summary>
    /// A ring of fading dots (in the foreground brush) that turns once a second for as long as it is shown.
    /// </summary>
    public class BizzySpinner : Control
    {
        static BizzySpinner()
        {
            ForegroundProperty.OverrideMetadata(typeof(BizzySpinner),
                new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public BizzySpinner()
        {
            var rotation = new RotateTransform();
            RenderTransform = rotation;
            RenderTransformOrigin = new Point(0.5, 0.5);
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var radius = Math.Min(ActualWidth, ActualHeight) / 2;
            var dot = radius / 5;
            for (var i = 0; i < 8; i++)
            {
                var angle = i * Math.PI / 4;
                drawingContext.PushOpacity((i + 1) / 8.0);
                drawingContext.DrawEllipse(Foreground, null,
                    new Point(ActualWidth / 2 + Math.Cos(angle) * (radius - dot), ActualHeight / 2 + Math.Sin(angle) * (radius - dot)), dot, dot);
                drawingContext.Pop();
            }
        }
    }
}
