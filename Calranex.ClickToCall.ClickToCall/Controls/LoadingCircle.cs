/*
 * A control that paints NumberSpoke spokes around its centre and, while Active, turns them by
 * advancing a position counter on a timer. Each tick moves position one step, modulo the spoke
 * count, and repaints. OnPaint fades the spokes so that the last one drawn is the brightest, and
 * when the control is inactive it paints them all faint. RotationSpeed reads and sets the timer
 * interval.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Calranex.ClickToCall.Controls.LoadingCircle.LoadingCircle
{
    /// <summary>
    /// A spinning circle of spokes, turning while Active, shown while phones are queried.
    /// </summary>
    public class LoadingCircle : Control
    {
        private readonly Timer timer = new Timer();
        /// <summary>
        /// Current rotation step, from 0 to NumberSpoke-1.
        /// </summary>
        private int position;

        public Color Color { get; set; } = Color.DarkGray;
        public int InnerCircleRadius { get; set; } = 8;
        public int OuterCircleRadius { get; set; } = 10;
        public int NumberSpoke { get; set; } = 10;
        public int SpokeThickness { get; set; } = 4;

        public LoadingCircle()
        {
            // Double buffering with user painting avoids flicker when the control repaints on
            // every tick.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            timer.Interval = 100;
            // Math.Max keeps the modulo from dividing by zero when NumberSpoke is 0 or less; with
            // 10 spokes, position runs 0, 1, ..., 9, 0.
            timer.Tick += delegate { position = (position + 1) % Math.Max(NumberSpoke, 1); Invalidate(); };
        }

        /// <summary>Milliseconds between two steps of the turn.</summary>
        public int RotationSpeed
        {
            get { return timer.Interval; }
            // A timer interval must be positive, so values under 1 become 1.
            set { timer.Interval = Math.Max(value, 1); }
        }

        public bool Active
        {
            get { return timer.Enabled; }
            // Repainting at once makes switching off show the faint, still state immediately.
            set { timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn without spokes, which also keeps the divisions below from dividing
            // by zero.
            if (NumberSpoke < 1)
                return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < NumberSpoke; i++)
            {
                // Spoke i sits at step (position+i) mod NumberSpoke; with 10 spokes and position
                // 3, spoke 0 is drawn at 108 degrees.
                double angle = 2 * Math.PI * ((position + i) % NumberSpoke) / NumberSpoke;
                // Alpha rises with i, so 10 spokes get 25, 51, ..., 255 and the trail fades behind
                // the last spoke; inactive spokes all get 60.
                int alpha = Active ? 255 * (i + 1) / NumberSpoke : 60;
                using (Pen pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen,
                        center.X + (float)(InnerCircleRadius * Math.Cos(angle)), center.Y + (float)(InnerCircleRadius * Math.Sin(angle)),
                        center.X + (float)(OuterCircleRadius * Math.Cos(angle)), center.Y + (float)(OuterCircleRadius * Math.Sin(angle)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not in a container, so it is disposed here.
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
