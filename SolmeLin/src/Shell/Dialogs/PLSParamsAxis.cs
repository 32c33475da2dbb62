/*
 * Draws a frequency-over-time profile for the pulse-parameter models the parent dialog exposes
 * (PLCore, EPCore, PTCore) as an unfilled polyline in a 500 by 330 box offset 30 from the
 * top-left. Update first computes the total time (timecount) and the peak frequency (freqcount),
 * and _GetPoint divides by these totals, so both must be set before any point is produced. When
 * several models are non-null, each later block resets the totals and the public properties show
 * the last one drawn. Setting Scale redraws with time stretched horizontally.
 * PLSParamsAxisContainer hosts the visual as the single child of a UIElement so it can sit in a
 * layout.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using SolmeLin.Core.Models;

namespace SolmeLin.Shell.Dialogs
{
    public class PLSParamsAxis : DrawingVisual, IDisposable
    {
        private PLSParamsDialog parent;
        /// <summary>
        /// At Scale 1 the plot spans x from 30 to 530 and y from 30 to 360, with frequency zero on
        /// the bottom edge at y 360.
        /// </summary>
        private const double Top = 30.0;
        private const double Left = 30.0;
        private const double Width = 500.0;
        private const double Height = 330.0;

        public PLSParamsAxis(PLSParamsDialog _parent)
        {
            parent = _parent;
            // The field is set directly so that only the following Update redraws.
            scale = 1;
            Update();
        }

        public void Dispose()
        {
            parent = null;
        }

        public PLSParamsDialog DialogParent
        {
            get { return parent; }
        }

        private double timeinterval;
        public double TimeInterval
        {
            get { return timeinterval; }
        }

        private double timecount;
        public double TimeCount
        {
            get { return timecount; }
        }

        private double freqcount;
        public double FreqCount
        {
            get { return freqcount; }
        }

        private double scale;
        public double Scale
        {
            get { return scale; }
            set {
                scale = value;
                Update();
            }
        }

        /// <summary>
        /// One pen is shared by every instance and every segment.
        /// </summary>
        private static Pen LinePen = new Pen(Brushes.Black, 2);

        public void Update()
        {
            // RenderOpen replaces whatever was drawn before, so each Update redraws from scratch
            // and leaves the visual empty when all three models are null.
            using (DrawingContext context = RenderOpen())
            {
                PLSRParamsModel plscore = parent.PLCore;
                if (plscore != null)
                {
                    StreamGeometry linesg = new StreamGeometry();
                    using (StreamGeometryContext sgcontext = linesg.Open())
                    {
                        double nowtime = 0;
                        double nowfreq = 0, prefreq = 0;
                        double fq = 0, tm = 0;
                        // Starts at 1000 and drops to the shortest Time of any element with
                        // positive AbsFreq, and to AbsNumber times 2000 divided by the sum of the
                        // previous and current AbsFreq. For example, previous 100, current 300 and
                        // AbsNumber 50 give 50 * 2000 / 400 = 250.
                        timeinterval = 1000;
                        foreach (PLSRParamsElement elem in plscore.Elements)
                        {
                            if (elem.AbsFreq > 0)
                            {
                                timeinterval = Math.Min(timeinterval, elem.Time);
                                if (fq + elem.AbsFreq > 0)
                                {
                                    timeinterval = Math.Min(
                                        timeinterval,
                                        (elem.AbsNumber * 2000) / (fq + elem.AbsFreq)
                                        );
                                }
                            }
                            // Updated for every element, including zero-frequency ones, so the
                            // next element is always paired with its direct predecessor.
                            fq = elem.AbsFreq;
                        }
                        // A floor of 50 keeps every ramp visible.
                        timeinterval = Math.Max(timeinterval, 50);
                        freqcount = 0;
                        timecount = 0;
                        prefreq = 0;
                        foreach (PLSRParamsElement elem in plscore.Elements)
                        {
                            timecount += elem.GetPlatTime(prefreq, timeinterval);
                            freqcount = Math.Max(freqcount, elem.AbsFreq);
                            prefreq = elem.AbsFreq;
                        }
                        // Adds one ramp of length timeinterval for each counted element, matching
                        // the ramp drawn per element below.
                        timecount += timeinterval * plscore.Count;

                        prefreq = 0;
                        // The open, unfilled figure starts at time zero and frequency zero. Each
                        // element then adds a ramp over timeinterval to its AbsFreq, followed by a
                        // flat run lasting GetPlatTime.
                        sgcontext.BeginFigure(_GetPoint(nowtime, nowfreq), false, false);
                        foreach(PLSRParamsElement elem in plscore.Elements)
                        {
                            sgcontext.LineTo(_GetPoint(nowtime + timeinterval, elem.AbsFreq), true, true);
                            nowfreq = elem.AbsFreq;
                            nowtime += timeinterval;
                            tm = elem.GetPlatTime(prefreq, timeinterval);
                            sgcontext.LineTo(_GetPoint(nowtime + tm, nowfreq), true, true);
                            nowtime += tm;
                            prefreq = elem.AbsFreq;
                        }
                        // Closing the context finishes the geometry. The figure itself stays open
                        // because BeginFigure was passed false for isClosed.
                        sgcontext.Close();
                    }
                    context.DrawGeometry(null, LinePen, linesg);
                }

                // Here each element has its own ramp length, Interval, instead of the shared
                // timeinterval, and GetPlatTime is given 0 as its second argument. timeinterval
                // keeps whatever value the previous block left.
                EPLSRParamsModel eplscore = parent.EPCore;
                if(eplscore != null)
                {
                    StreamGeometry linesg = new StreamGeometry();
                    using (StreamGeometryContext sgcontext = linesg.Open())
                    {
                        double nowtime = 0;
                        double nowfreq = 0, prefreq = 0;
                        double tm = 0;
                        freqcount = 0;
                        timecount = 0;
                        prefreq = 0;
                        foreach (EPLSRParamsElement elem in eplscore.Elements)
                        {
                            timecount += elem.Interval;
                            timecount += elem.GetPlatTime(prefreq, 0);
                            freqcount = Math.Max(freqcount, elem.AbsFreq);
                            prefreq = elem.AbsFreq;
                        }

                        prefreq = 0;
                        sgcontext.BeginFigure(_GetPoint(nowtime, nowfreq), false, false);
                        foreach (EPLSRParamsElement elem in eplscore.Elements)
                        {
                            sgcontext.LineTo(_GetPoint(nowtime + elem.Interval, elem.AbsFreq), true, true);
                            nowfreq = elem.AbsFreq;
                            nowtime += elem.Interval;
                            tm = elem.GetPlatTime(prefreq, 0);
                            sgcontext.LineTo(_GetPoint(nowtime + tm, nowfreq), true, true);
                            nowtime += tm;
                            prefreq = elem.AbsFreq;
                        }
                        sgcontext.Close();
                    }
                    context.DrawGeometry(null, LinePen, linesg);
                }

                // Each element is one straight segment from FreqStart to FreqEnd over Time. An
                // element whose FreqStart differs from the previous FreqEnd is joined by a
                // vertical step at the same time. The figure starts at the first element's
                // FreqStart rather than at zero.
                PTOParamsModel ptocore = parent.PTCore;
                if(ptocore != null)
                {
                    StreamGeometry linesg = new StreamGeometry();
                    using (StreamGeometryContext sgcontext = linesg.Open())
                    {
                        timeinterval = 0;
                        freqcount = 0;
                        timecount = 0;
                        foreach(PTOParamsElement elem in ptocore.Elements)
                        {
                            timecount += elem.Time;
                            freqcount = Math.Max(freqcount, elem.FreqStart);
                            freqcount = Math.Max(freqcount, elem.FreqEnd);
                        }

                        double t = 0;
                        // If there are no elements, no figure is begun and nothing visible is
                        // drawn.
                        bool is_begin = true;
                        foreach(PTOParamsElement elem in ptocore.Elements)
                        {
                            if (is_begin)
                            {
                                sgcontext.BeginFigure(_GetPoint(t, elem.FreqStart), false, false);
                            }
                            else
                            {
                                sgcontext.LineTo(_GetPoint(t, elem.FreqStart), true, true);
                            }
                            is_begin = false;
                            sgcontext.LineTo(_GetPoint(t + elem.Time, elem.FreqEnd), true, true);
                            t += elem.Time;
                        }
                        sgcontext.Close();
                    }
                    context.DrawGeometry(null, LinePen, linesg);
                }
            }
        }

        /// <summary>
        /// Maps time to x across Width times Scale and frequency to y measured up from the bottom
        /// edge. For example, with timecount 1000, Scale 1, freqcount 300 and the point (250, 150),
        /// x = 30 + 250 * 500 / 1000 = 155 and y = 360 - 150 * 330 / 300 = 195. If a total is zero,
        /// the division gives infinity or NaN.
        /// </summary>
        private Point _GetPoint(double time, double freq)
        {
            return new Point(
                Left + time * Width * Scale / timecount, 
                Top + Height - freq * Height / freqcount
                );
        }

        /// <summary>
        /// Uses the same mapping as _GetPoint, but draws one separate segment straight into the
        /// given context instead of adding it to a geometry.
        /// </summary>
        private void DrawingLine(DrawingContext context, double time1, double time2, double freq1, double freq2)
        {
            Point pa = new Point(Left + time1 * Width * Scale / timecount, Top + Height - freq1 * Height / freqcount);
            Point pb = new Point(Left + time2 * Width * Scale / timecount, Top + Height - freq2 * Height / freqcount);
            context.DrawLine(LinePen, pa, pb);
        }
    }

    public class PLSParamsAxisContainer : UIElement, IDisposable
    {
        private PLSParamsAxis axis;

        public PLSParamsAxisContainer(PLSParamsAxis _axis)
        {
            axis = _axis;
            // Registering the axis as a visual child gives it this element as parent, which it
            // needs in order to render inside the container.
            AddVisualChild(axis);
        }

        public void Dispose()
        {
            // Removing the child link frees the axis, since a WPF visual can have only one parent
            // at a time.
            RemoveVisualChild(axis);
            axis = null;
        }

        public PLSParamsAxis Axis
        {
            get { return axis; }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The index is ignored because the count is fixed at one.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return axis;
        }
    }
}
