/*
 * Edits EPLSR pulse segments as triples of interval, highest frequency and pulse count. The
 * model's constructor scans the program block's statements for indexed assignments to the argument
 * array, grows the element list to fit, fills the fields by offset and copies them into the grid
 * strings. Elements move values between grid strings and numbers with CreateToDataGrid and
 * LoadFromDataGrid. SaveAndClose rewrites the block body from the numeric values, rebuilds the
 * parent code and disposes the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// 存储EPLSR参数化配置的元素 2018-11-19
    /// </summary>
    public class EPLSRParamsElement : PLSRParamsElement
    {
        /// <summary>
        /// 记录该参数的采样间隔时间 2018-11-19
        /// </summary>
        protected int interval;
        /// <summary>
        /// 记录该参数的采样间隔时间字符串 2018-11-19
        /// </summary>
        protected string interval_s;

        /// <summary>
        /// 构造函数 2018-11-19
        /// </summary>
        public EPLSRParamsElement(EPLSRParamsModel _parent, int _id) : base(_parent, _id)
        {
            // Value and grid string start in agreement, so an element added through Count shows 0
            // before any load.
            interval = 0;
            interval_s = "0";
        }
        /// <summary>
        /// 存取该元素的采样间隔时间 2018-11-19
        /// </summary>
        public int Interval { get { return interval; } set { interval = value; } }
        /// <summary>
        /// 获取该元素采样间隔时间的绝对值 2018-11-19
        /// </summary>
        public int AbsInterval
        {
            get
            {
                // Math.Abs(int.MinValue) would throw OverflowException, so that one value is
                // mapped to int.MaxValue.
                if (interval == int.MinValue) return int.MaxValue;
                else return Math.Abs(interval);
            }
        }
        /// <summary>
        /// 计算该元素对应的脉冲时间 2018-11-19
        /// </summary>
        public override double GetPlatTime(double lastfreq, double actime)
        {
            // Result is (|Number|*1000 - (lastfreq + |Freq|)*|Interval|/2) / |Freq|, floored at 0,
            // and 0 when the frequency is 0. Example: Number 1000, Freq 500, Interval 100 and
            // lastfreq 0 give (1000000 - 25000) / 500 = 1950.
            return Math.Max(0, AbsFreq == 0 ? 0 : (AbsNumber * 1000d - (lastfreq + AbsFreq) * AbsInterval * 0.5) / AbsFreq);
        }
        /// <summary>
        /// 存取该元素的采样间隔时间字符串 2018-11-19
        /// </summary>
        public string Interval_S { get { return interval_s; } set { interval_s = value; InvokePropertyChanged("Interval_S"); } }
        /// <summary>
        /// 将实例中的数据加载到数据表格中 2018-11-19
        /// </summary>
        public override void CreateToDataGrid()
        {
            base.CreateToDataGrid();
            // Sets the field directly, so no Interval_S change event is raised here.
            interval_s = interval.ToString();
        }
        /// <summary>
        /// 将数据表格中的数据加载到实例中 2018-11-19
        /// </summary>
        public override void LoadFromDataGrid()
        {
            // int.Parse throws on non-integer text, and the fields parsed before it stay updated:
            // a bad interval_s leaves the new freq and number in place.
            freq = int.Parse(freq_s);
            number = int.Parse(number_s);
            interval = int.Parse(interval_s);
        }
    }
    /// <summary>
    /// EPLSR参数化配置模型 2018-11-19
    /// </summary>
    public class EPLSRParamsModel : PLSRParamsModel
    {
        /// <summary>
        /// 记录该模型持有的所有元素 2018-11-19
        /// </summary>
        protected ObservableCollection<EPLSRParamsElement> elements;

        /// <summary>
        /// 构造函数 2018-11-19
        /// </summary>
        public EPLSRParamsModel(FuncBlock_Local flocal)
        {
            // Parent and prototype are set directly here instead of through a base constructor
            // that takes the block.
            parent = flocal.Model;
            prototype = flocal;
            elements = new ObservableCollection<EPLSRParamsElement>();
            // Copies the view's code into the model first, so parsing reads the text shown in the
            // view.
            if (parent.View != null) parent.Code = parent.View.Code;
            foreach (var fblock in flocal.Childrens)
                if (fblock is FuncBlock_Statement)
                {
                    // Statement text runs from IndexStart to IndexEnd inclusive; group 1 is the
                    // array offset and group 2 the assigned value.
                    Match m = r1.Match(parent.Code.Substring(fblock.IndexStart, fblock.IndexEnd - fblock.IndexStart + 1));
                    if (m.Success)
                    {
                        int offset = int.Parse(m.Groups[1].Value);
                        // Each segment takes three offsets, so offset 7 needs 3 elements and goes
                        // to element 2 with 7 % 3 = 1, the frequency. Count ignores sizes over 64,
                        // and the check below then skips offsets of 192 and up.
                        Count = Math.Max(Count, offset / 3 + 1);
                        if (offset / 3 < Count && ValueConverter.AssertInt(m.Groups[2].Value))
                        {
                            int	freq = int.Parse(m.Groups[2].Value);
                            // The parsed value goes to the interval, frequency or pulse count by
                            // offset % 3, whatever the local's name.
                            switch (offset % 3)
                            {
                                case 0: elements[offset / 3].Interval = freq; break;
                                case 1: elements[offset / 3].Freq = freq; break;
                                case 2: elements[offset / 3].Number = freq; break;
                            }
                        }
                    }
                }
            // Copies the parsed numbers into the grid strings once all statements are read.
            foreach (var element in elements)
                element.CreateToDataGrid();
        }
        /// <summary>
        /// 检查program子块头是否含有[EPLSRParams]属性修饰符 2018-11-19
        /// </summary>
        public static bool Assert(FuncBlock_Local flocal)
        {
            return flocal?.FuncHeader?.FuncModel != null &&  //判断该文件块类型是否有[EPLSRParams]属性
                flocal.FuncHeader.FuncModel.Attribute.Contains("[EPLSRParams]") && flocal.FuncHeader.FuncModel.ArgCount == 1 && flocal.FuncHeader.FuncModel.GetArgType(0).Trim().Equals("DWORD");
        }
        /// <summary>
        /// 获取该模型持有的所有元素 2018-11-19
        /// </summary>
        public IList<EPLSRParamsElement> Elements { get { return elements; } }
        //允许设定元素个数
        public override int Count
        {
            get
            {
                // Counts this model's own elements list, which is also the list the setter below
                // resizes.
                return elements.Count();
            }
            set
            {
                //验证value的合法性
                if (value < 0 || value > 64) return;
                //增加元素
                while (elements.Count() < value)
                    elements.Add(new EPLSRParamsElement(this, elements.Count()));
                //删除元素
                while (elements.Count() > value)
                    elements.Remove(elements.Last());
            }
        }
        /// <summary>
        /// 保存该模型并关闭 2018-11-19
        /// </summary>
        public override void SaveAndClose()
        {
            StringBuilder sb = new StringBuilder();
            var argname = prototype.FuncHeader.FuncModel.GetArgName(0);
            for (int i = 0; i < elements.Count(); i++)
            {
                // Writes the triple for segment i at offsets i*3 to i*3+2. For example, i = 1 with
                // argument p gives p[3], p[4] and p[5], each followed by a Chinese or English
                // comment chosen by culture. Values come from the numeric properties, so grid text
                // must be loaded first.
                sb.Append(string.Format("\n\t{0:s}[{1:d}] = {2:d};", argname, i * 3, elements[i].Interval));
                sb.Append(string.Format(App.CultureIsZH_CN() ? " // 第{0:d}段脉冲加减速时间 " : " // The interval time of pulse segment {0:d} ", i + 1));
                sb.Append(string.Format("\n\t{0:s}[{1:d}] = {2:d};", argname, i * 3 + 1, elements[i].Freq));
                sb.Append(string.Format(App.CultureIsZH_CN() ? " // 第{0:d}段脉冲最高频率 " : " // The highest frequency of pulse segment {0:d} ", i + 1));
                sb.Append(string.Format("\n\t{0:s}[{1:d}] = {2:d};", argname, i * 3 + 2, elements[i].Number));
                sb.Append(string.Format(App.CultureIsZH_CN() ? " // 第{0:d}段脉冲数 " : " // The pulse number of pulse segment {0:d} ", i + 1));
            }
            sb.Append("\n");
            int iStmt = prototype.IndexStart;
            // Removes from IndexStart up to but not including IndexEnd, so the character at
            // IndexEnd stays, and the new body goes in its place.
            parent.Code = parent.Code.Remove(iStmt, prototype.IndexEnd - iStmt);
            parent.Code = parent.Code.Insert(iStmt, sb.ToString());
            // The view is updated first so it shows the same text that BuildAll then parses.
            if (parent.View != null) parent.View.Code = parent.Code;
            parent.BuildAll(parent.Code);
            Dispose();
        }
    }
}
