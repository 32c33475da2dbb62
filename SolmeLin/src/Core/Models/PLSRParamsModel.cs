/*
 * Turns pulse-output parameter blocks in function-block source code into editable segment tables
 * and writes them back as code. Each model's constructor takes a local block and first syncs the
 * code from the view when one exists. It then matches every child statement of the form
 * name[index] = value; and maps the index onto a segment and field. Each element copies its
 * numbers into string mirrors for a data grid. PLSRParamsModel keeps two entries per segment,
 * while PTOParamsModel keeps a segment count and a direction at indices 0 and 1 followed by three
 * entries per segment. SaveAndClose writes the statements in place of the block, rebuilds the
 * parent and disposes the model, and Assert picks the model by attribute text and single argument
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models {
    /// <summary>
    /// One pulse segment: a frequency and a pulse count, plus string copies that a data grid binds
    /// to; only the string setters raise PropertyChanged.
    /// </summary>
    public class PLSRParamsElement : IDisposable, INotifyPropertyChanged {
        private int id;
        protected PLSRParamsModel parent;
        protected int freq;
        protected int number;
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        public PLSRParamsElement(PLSRParamsModel _parent, int _id) {
            id = _id;
            parent = _parent;
            freq = 0;
            number = 0;
            freq_s = "0";
            number_s = "0";
        }
        public void Dispose() {
            parent = null;
        }
        protected void InvokePropertyChanged(string propertyname) {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
        }
        public int ID {
            get { return id; }
        }
        public PLSRParamsModel Parent {
            get { return parent; }
        }
        public int Freq {
            get { return freq; }
            set { freq = value; }
        }
        public int AbsFreq {
            get {
                // Math.Abs throws OverflowException on Int32.MinValue, so that value maps to
                // Int32.MaxValue instead.
                if (freq != Int32.MinValue)
                    return Math.Abs(freq);
                else
                    return Int32.MaxValue;
            }
        }
        public int Number {
            get { return number; }
            set { number = value; }
        }
        public int AbsNumber {
            get {
                // Same Int32.MinValue guard as AbsFreq.
                if (number != Int32.MinValue)
                    return Math.Abs(number);
                else
                    return Int32.MaxValue;
            }
        }
        public virtual double Time {
            get {
                // Pulses * 1000 / frequency: 500 pulses at 250 gives 500000/250 = 2000. A zero
                // frequency gives 0 rather than dividing.
                if (AbsFreq != 0)
                    return (double)AbsNumber * 1000 / AbsFreq;
                return 0;
            }
        }
        /// <summary>
        /// Clamps at 0 before dividing. For example, N=1000, lastfreq=200, actime=10, F=500 gives
        /// (1000000 - 700*10/2)/500 = 996500/500 = 1993.
        /// </summary>
        public virtual double GetPlatTime(double lastfreq, double actime) {
            // A zero frequency returns 0 without dividing.
            if (AbsFreq != 0)
                return Math.Max((double)AbsNumber * 1000 - (lastfreq + AbsFreq) * actime / 2, 0) / AbsFreq;
            return 0;
        }
        protected String freq_s;
        public String Freq_S {
            get { return freq_s; }
            set {
                freq_s = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Freq_S"));
            }
        }
        protected String number_s;
        public String Number_S {
            get { return number_s; }
            set {
                number_s = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Number_S"));
            }
        }
        public virtual void CreateToDataGrid() {
            // Writes the backing strings directly, so no PropertyChanged is raised for these
            // values.
            freq_s = freq.ToString();
            number_s = number.ToString();
        }
        public virtual void LoadFromDataGrid() {
            // UInt16.Parse accepts only whole numbers from 0 to 65535, and any other text throws.
            // If only number_s fails, freq has already been changed.
            freq = UInt16.Parse(freq_s);
            number = UInt16.Parse(number_s);
        }
    }
    /// <summary>
    /// Segment table for blocks whose single UWORD argument is an array of alternating frequency
    /// and pulse-count entries.
    /// </summary>
    public class PLSRParamsModel : IDisposable, IPLSBlockModel {
        protected FuncBlockModel parent;
        protected FuncBlock_Local prototype;
        /// <summary>
        /// Captures the array index and a possibly negative integer; the name before the bracket is
        /// any word characters and is not compared to the argument name.
        /// </summary>
        protected static Regex r1 = new Regex(@"^\s*\w*\s*\[\s*([0-9]+)\s*\]\s*=\s*(\s*-?[0-9]+\s*)\s*;\s*$", RegexOptions.Compiled);
        protected PLSRParamsModel() { }
        public PLSRParamsModel(FuncBlock_Local flocal) {
            parent = flocal.Model;
            prototype = flocal;
            pg = new ObservableCollection<PLSRParamsElement>();
            // The view's text is taken first when a view exists, since the statement offsets are
            // applied to parent.Code.
            if (parent.View != null)
                parent.Code = parent.View.Code;
            foreach (var fu in flocal.Childrens) {
                if (fu is FuncBlock_Statement) {
                    // IndexEnd is inclusive here, hence the +1 in the length.
                    Match m = r1.Match(parent.Code.Substring(fu.IndexStart, fu.IndexEnd - fu.IndexStart + 1));
                    if (m.Success) {
                        int i = Int32.Parse(m.Groups[1].Value);
                        // Index i belongs to segment i>>1, where an even i is the frequency and an
                        // odd i the pulse count. So p[5] = 300; sets Number of segment 2 and grows
                        // Count to at least 3. The Count setter ignores values above 64, so for
                        // index 130 Count stays put and the check below skips the statement.
                        Count = Math.Max(Count, (i >> 1) + 1);
                        if ((i >> 1) < Count && ValueConverter.AssertInt(m.Groups[2].Value)) {
                            int val = Int32.Parse(m.Groups[2].Value);
                            if ((i & 0x1) == 0)
                                pg[i >> 1].Freq = val;
                            else
                                pg[i >> 1].Number = val;
                        }
                    }
                }
            }
            // String mirrors are filled after all statements are read, so the grid starts from the
            // parsed values.
            foreach (var p in pg)
                p.CreateToDataGrid();
        }
        public static bool Assert(FuncBlock_Local flocal) {
            // True only when the attribute contains [PLSRParams] or [PLSRDParams] and there is
            // exactly one argument whose trimmed type is UWORD; a null anywhere in the chain gives
            // false.
            if (flocal != null && flocal.FuncHeader != null && flocal.FuncHeader.FuncModel != null)
                if (flocal.FuncHeader.FuncModel.Attribute.Contains("[PLSRParams]") || flocal.FuncHeader.FuncModel.Attribute.Contains("[PLSRDParams]"))
                    if (flocal.FuncHeader.FuncModel.ArgCount == 1)
                        return flocal.FuncHeader.FuncModel.GetArgType(0).Trim().Equals("UWORD");
            return false;
        }
        public void Dispose() {
            parent = null;
            prototype = null;
            // Once pg is null, Count and Elements no longer work; SaveAndClose calls this as its
            // last step.
            if (pg != null) {
                foreach (var p in pg)
                    p.Dispose();
                pg = null;
            }
        }
        public FuncBlockModel Parent {
            get { return parent; }
        }
        public FuncBlock_Local Prototype {
            get { return prototype; }
        }
        protected ObservableCollection<PLSRParamsElement> pg;
        public IList<PLSRParamsElement> Elements {
            get { return pg; }
        }
        public virtual int Count {
            get {
                return pg.Count();
            }
            set {
                // Values outside 0..64 are ignored without notice. Growing appends elements whose
                // ID is their position, and shrinking drops them from the end.
                if (value < 0 || value > 64)
                    return;
                while (pg.Count() < value)
                    pg.Add(new PLSRParamsElement(this, pg.Count()));
                while (pg.Count() > value)
                    pg.Remove(pg.Last());
            }
        }
        /// <summary>
        /// Statements are built from Freq and Number, not the _S strings, so grid edits count only
        /// after LoadFromDataGrid.
        /// </summary>
        public virtual void SaveAndClose() {
            StringBuilder sb = new StringBuilder();
            String funcName = prototype.FuncHeader.FuncModel.GetArgName(0);
            for (int i = 0; i < pg.Count(); i++) {
                // Segment i is written as entries 2i and 2i+1, the layout the constructor parses,
                // each followed by a comment in Chinese or English per App.CultureIsZH_CN.
                sb.Append(String.Format("\n\t{0:s}[{1:d}] = {2:d};", funcName, i * 2, pg[i].Freq));
                sb.Append(String.Format(App.CultureIsZH_CN() ? " // 第{0:d}段脉冲最高频率 " : " // The highest frequency of pulse segment {0:d} ", i + 1));
                sb.Append(String.Format("\n\t{0:s}[{1:d}] = {2:d};", funcName, i * 2 + 1, pg[i].Number));
                sb.Append(String.Format(App.CultureIsZH_CN() ? " // 第{0:d}段脉冲数 " : " // The pulse number of pulse segment {0:d} ", i + 1));
            }
            sb.Append("\n");
            int indexend = prototype.IndexStart;
            // Removes IndexEnd - IndexStart characters from the block start, so the character at
            // IndexEnd is kept, then inserts the generated text there.
            parent.Code = parent.Code.Remove(indexend, prototype.IndexEnd - indexend);
            parent.Code = parent.Code.Insert(indexend, sb.ToString());
            if (parent.View != null)
                parent.View.Code = parent.Code;
            // The new code goes to the view and is rebuilt before Dispose, which clears parent and
            // prototype that these steps still use.
            parent.BuildAll(parent.Code);
            Dispose();
        }
    }
    /// <summary>
    /// One PTO segment: start frequency, end frequency and pulse count, with string mirrors for a
    /// data grid.
    /// </summary>
    public class PTOParamsElement : IDisposable, INotifyPropertyChanged {
        private int id;
        private PTOParamsModel parent;
        private int freqstart;
        private int freqend;
        private int number;
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        public PTOParamsElement(PTOParamsModel _parent, int _id) {
            id = _id;
            parent = _parent;
            freqstart_s = "0";
            freqend_s = "0";
            number_s = "0";
        }
        public void Dispose() {
            parent = null;
        }
        public int ID {
            get { return id; }
        }
        public PTOParamsModel Parent {
            get { return parent; }
        }
        public int FreqStart {
            get { return freqstart; }
            set { freqstart = value; }
        }
        public int FreqEnd {
            get { return freqend; }
            set { freqend = value; }
        }
        public int Number {
            get { return number; }
            set { number = value; }
        }
        /// <summary>
        /// Pulses * 2000 / (start + end), which is pulses * 1000 over the average frequency. For
        /// example, 300 pulses from 100 to 500 gives 600000/600 = 1000. A zero sum gives 0.
        /// </summary>
        public double Time {
            get {
                if (FreqStart + FreqEnd != 0)
                    return (double)Number * 2000 / (FreqStart + FreqEnd);
                return 0;
            }
        }
        private String freqstart_s;
        public String FreqStart_S {
            get { return freqstart_s; }
            set {
                freqstart_s = value;
                PropertyChanged(this, new PropertyChangedEventArgs("FreqStart_S"));
            }
        }
        private String freqend_s;
        public String FreqEnd_S {
            get { return freqend_s; }
            set {
                freqend_s = value;
                PropertyChanged(this, new PropertyChangedEventArgs("FreqEnd_S"));
            }
        }
        private String number_s;
        public String Number_S {
            get { return number_s; }
            set {
                number_s = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Number_S"));
            }
        }
        public void CreateToDataGrid() {
            freqstart_s = freqstart.ToString();
            freqend_s = freqend.ToString();
            number_s = number.ToString();
        }
        public void LoadFromDataGrid() {
            // int.Parse takes the full Int32 range, negatives included, unlike the UInt16 parse in
            // PLSRParamsElement. Bad text throws after earlier fields were already changed.
            freqstart = int.Parse(freqstart_s);
            freqend = int.Parse(freqend_s);
            number = int.Parse(number_s);
        }
    }
    /// <summary>
    /// Segment table for blocks with one DWORD array argument: entry 0 is the segment count, entry
    /// 1 a direction value, then three entries per segment.
    /// </summary>
    public class PTOParamsModel : IPLSBlockModel {
        private FuncBlockModel parent;
        private FuncBlock_Local prototype;
        private int direction;
        private ObservableCollection<PTOParamsElement> elements;
        /// <summary>
        /// Same statement shape as the PLSR pattern: any name, an index, an optionally negative
        /// integer.
        /// </summary>
        private static Regex r1 = new Regex(@"^\s*\w*\s*\[\s*([0-9]+)\s*\]\s*=\s*(-?[0-9]+)\s*;\s*$", RegexOptions.Compiled);
        public PTOParamsModel(FuncBlock_Local flocal) {
            parent = flocal.Model;
            prototype = flocal;
            direction = 0;
            elements = new ObservableCollection<PTOParamsElement>();
            if (parent.View != null)
                parent.Code = parent.View.Code;
            foreach (var fu in flocal.Childrens) {
                if (fu is FuncBlock_Statement) {
                    Match m = r1.Match(parent.Code.Substring(fu.IndexStart, fu.IndexEnd - fu.IndexStart + 1));
                    if (m.Success) {
                        int i = Int32.Parse(m.Groups[1].Value);
                        int val = Int32.Parse(m.Groups[2].Value);
                        switch (i) {
                            // Index 0 sets the segment count. A value below 0 or above 64 is
                            // ignored by the Count setter, and Math.Max keeps a larger count
                            // already grown from later indices.
                            case 0: Count = Math.Max(Count, val); break;
                            // Stored as parsed and written back unchanged by SaveAndClose.
                            case 1: direction = val; break;
                            default:
                                // From index 2 each segment takes three entries: i=7 gives segment
                                // (7-2)/3 = 1 with remainder 2, so it sets that segment's Number.
                                // Segments past 64 are skipped because Count cannot grow beyond
                                // it.
                                Count = Math.Max(Count, (i - 2) / 3 + 1);
                                if ((i - 2) / 3 < Count) {
                                    switch ((i - 2) % 3) {
                                        case 0: elements[(i - 2) / 3].FreqStart = val; break;
                                        case 1: elements[(i - 2) / 3].FreqEnd = val; break;
                                        case 2: elements[(i - 2) / 3].Number = val; break;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            foreach (var e in elements)
                e.CreateToDataGrid();
        }
        public static bool Assert(FuncBlock_Local flocal) {
            // True only when the attribute contains [PTOParams] and there is exactly one argument
            // whose trimmed type is DWORD.
            return flocal != null
                   && flocal.FuncHeader != null
                   && flocal.FuncHeader.FuncModel != null
                   && flocal.FuncHeader.FuncModel.Attribute.Contains("[PTOParams]")
                   && flocal.FuncHeader.FuncModel.ArgCount == 1
                   && flocal.FuncHeader.FuncModel.GetArgType(0).Trim().Equals("DWORD");
        }
        public void Dispose() {
            parent = null;
            prototype = null;
            if (elements != null) {
                foreach (var e in elements)
                    e.Dispose();
                elements = null;
            }
        }
        public FuncBlockModel Parent {
            get { return parent; }
        }
        public FuncBlock_Local Prototype {
            get { return prototype; }
        }
        public int Direction {
            get { return direction; }
            set { direction = value; }
        }
        public IList<PTOParamsElement> Elements {
            get { return elements; }
        }
        public virtual int Count {
            get {
                return elements.Count();
            }
            set {
                if (value < 0 || value > 64)
                    return;
                while (elements.Count() < value)
                    elements.Add(new PTOParamsElement(this, elements.Count()));
                while (elements.Count() > value)
                    elements.Remove(elements.Last());
            }
        }
        public void SaveAndClose() {
            StringBuilder sb = new StringBuilder();
            String funcName = prototype.FuncHeader.FuncModel.GetArgName(0);
            // Entry 0 is written from the current Count, so it matches the segments emitted below
            // even if the parsed value differed.
            sb.Append(String.Format("\n\t{0:s}[0] = {1:d};", funcName, Count));
            sb.Append(App.CultureIsZH_CN() ? "// 总的脉冲段数 " : "// The number of pulse segments ");
            sb.Append(String.Format("\n\t{0:s}[1] = {1:d};", funcName, direction));
            sb.Append(App.CultureIsZH_CN() ? "// 方向标志 " : "// Direction label ");
            for (int i = 0; i < elements.Count(); i++) {
                // Segment i goes to entries 3i+2, 3i+3 and 3i+4, mirroring the constructor's
                // parse.
                sb.Append(String.Format("\n\t{0:s}[{1:d}] = {2:d};", funcName, i * 3 + 2, elements[i].FreqStart));
                sb.Append(String.Format(App.CultureIsZH_CN() ? "// 第{0:d}段脉冲起始频率 " : "// The starting frequency of pulse segment {0:d} ", i + 1));
                sb.Append(String.Format("\n\t{0:s}[{1:d}] = {2:d};", funcName, i * 3 + 3, elements[i].FreqEnd));
                sb.Append(String.Format(App.CultureIsZH_CN() ? "// 第{0:d}段脉冲结束频率 " : "// The ending frequency of pulse segment {0:d} ", i + 1));
                sb.Append(String.Format("\n\t{0:s}[{1:d}] = {2:d};", funcName, i * 3 + 4, elements[i].Number));
                sb.Append(String.Format(App.CultureIsZH_CN() ? "// 第{0:d}段脉冲数 " : "// The pulse number of pulse segment {0:d} ", i + 1));
            }

            sb.Append("\n");
            // Same replace, push to view, rebuild and dispose sequence as the PLSR model, keeping
            // the character at IndexEnd.
            int indexend = prototype.IndexStart;
            parent.Code = parent.Code.Remove(indexend, prototype.IndexEnd - indexend);
            parent.Code = parent.Code.Insert(indexend, sb.ToString());
            if (parent.View != null)
                parent.View.Code = parent.Code;
            parent.BuildAll(parent.Code);
            Dispose();
        }
    }
}
