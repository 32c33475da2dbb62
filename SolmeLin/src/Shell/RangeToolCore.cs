/*
 * Holds an integer range as a low and a high value inside limits fixed at construction. Values
 * must lie within MinValue..MaxValue, and the length Count = HighValue − LowValue + 1 within
 * MinCount..MaxCount. The LowValue and HighValue setters clamp the written value against the
 * limits and the opposite end, while SetRange checks a full pair and throws instead of clamping.
 * Each change raises PropertyChanged for the changed ends and Count, which the owning RangeTool
 * listens to.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace SolmeLin.Shell
{
    /// <summary>
    /// RangeTool 的范围数据
    /// </summary>
    public class RangeToolCore:IDisposable,INotifyPropertyChanged
    {
        /// <summary>
        /// Owning view, only stored and returned by View; Dispose drops it.
        /// </summary>
        private RangeTool view;
        private int minvalue;
        private int maxvalue;
        private int mincount;
        private int maxcount;
        /// <summary>
        /// Both ends start at int's default of zero; nothing here sets them until a setter or
        /// SetRange runs.
        /// </summary>
        private int lowvalue;
        private int highvalue;

        /// <summary>
        /// The empty default handler lets Invoke run with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (b, c) => { };
        
        public RangeToolCore(RangeTool _view,int _minvalue,int _maxvalue,int _mincount,int _maxcount)
        {
            view = _view;
            minvalue = _minvalue;
            maxvalue = _maxvalue; 
            mincount = _mincount;
            maxcount = _maxcount;
        }

        public void Dispose()
        {
            view = null;
        }

        public RangeTool View
        {
            get { return view; }
        }

        public int MinValue
        {
            get { return minvalue; }
        }
        
        public int MaxValue
        {
            get { return maxvalue; }
        }
        
        public int MinCount
        {
            get { return mincount; }
        }
        
        public int MaxCount
        {
            get { return maxcount; }
        }

        public int LowValue
        {
            get { return lowvalue; }
            set
            {
                lowvalue = Math.Max(Math.Min(value, maxvalue), minvalue);
                // The second clamp keeps the length inside MinCount..MaxCount against the current
                // high end: HighValue 50, MinCount 5 and MaxCount 20 limit LowValue to 31..46.
                lowvalue = Math.Max(Math.Min(lowvalue, highvalue - mincount + 1), highvalue - maxcount + 1); 
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs("LowValue"));
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Count"));
            }
        }

        public int HighValue
        {
            get { return highvalue; }
            set
            {
                highvalue = Math.Max(Math.Min(value, maxvalue), minvalue);
                // Mirror clamp against the low end: LowValue 10 with the same counts limits
                // HighValue to 14..29.
                highvalue = Math.Max(Math.Min(highvalue, lowvalue + maxcount - 1), lowvalue + mincount - 1); 
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs("HighValue"));
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Count"));
            }
        }

        public void SetRange(int _lowvalue,int _highvalue)
        {
            if (_lowvalue < minvalue)
                throw new ArgumentOutOfRangeException("LowValue less than MinValue");
            if (_highvalue > maxvalue)
                throw new ArgumentOutOfRangeException("HighValue more than MaxValue");
            // All checks run before any field is written, so a throw leaves the range unchanged.
            int c = _highvalue - _lowvalue + 1; 
            if (c < mincount)
                throw new ArgumentOutOfRangeException("Count less than MinCount");
            if (c > maxcount)
                throw new ArgumentOutOfRangeException("Count more than MaxCount");

            lowvalue = _lowvalue;
            highvalue = _highvalue;
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs("LowValue"));
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs("HighValue")); 
            PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Count"));
        }

        public int Count
        {
            get { return highvalue - lowvalue + 1; }
            // Routes through the HighValue setter, so the length is clamped there: LowValue 10 and
            // Count 5 give HighValue 14.
            set { HighValue = LowValue + value - 1; }
        }

    }
}
