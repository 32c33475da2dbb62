using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using SolmeLin.Core.Files;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// One output of a step or jump: a condition and the commands it drives. It is saved as two
    /// strings, the condition and the commands joined with ',' (AddOutput splits them again).
    /// </summary>
    public class SFCUnitOutput
    {
        private SFCUnitModel parent;
        private int id;
        private SFCExpression condition;
        private List<SFCOutputCommand> outputs;

        public SFCUnitOutput(SFCUnitModel _parent, int _id)
        {
            parent = _parent;
            id = _id;
            outputs = new List<SFCOutputCommand>();
        }

        public SFCUnitModel Parent { get { return parent; } }

        /// <summary>
        /// The position in the parent's Outputs.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// A change of a value it reads redraws the parent's view.
        /// </summary>
        public SFCExpression Condition
        {
            get { return condition; }
            set
            {
                if (condition != null) condition.ValueChanged -= OnValueChanged;
                condition = value;
                if (condition != null) condition.ValueChanged += OnValueChanged;
            }
        }

        public List<SFCOutputCommand> Outputs { get { return outputs; } }

        private string OutputText
        {
            get { return string.Join(",", outputs.Select(o => o.Command)); }
        }

        /// <summary>
        /// The bytes Save(BinaryWriter) writes: two lengths and two texts.
        /// </summary>
        public int SizeOf
        {
            get { return 8 + ValueConverter.GetLength(condition?.Text ?? string.Empty) + ValueConverter.GetLength(OutputText); }
        }

        public void Save(BinaryWriter bw)
        {
            foreach (string text in new string[] { condition?.Text ?? string.Empty, OutputText })
            {
                byte[] bytes = ValueConverter.GetBytes(text, false);
                bw.Write(bytes.Length);
                bw.Write(bytes);
            }
        }

        public void Load(BinaryReader br)
        {
            string cond = ValueConverter.ParseToString(br.ReadBytes(br.ReadInt32()), false);
            string outs = ValueConverter.ParseToString(br.ReadBytes(br.ReadInt32()), false);
            Load(cond, outs);
        }

        public void Save(SFCOutputHeader header)
        {
            FileFormat.AllocHeaderString(header, 0, condition?.Text ?? string.Empty);
            FileFormat.AllocHeaderString(header, 1, OutputText);
        }

        public void Load(SFCOutputHeader header)
        {
            Load(FileFormat.GetString(header.spCondition) ?? string.Empty, FileFormat.GetString(header.spOutput) ?? string.Empty);
        }

        private void Load(string cond, string outs)
        {
            Condition = new SFCExpression(parent, cond);
            outputs.Clear();
            foreach (string item in outs.Split(','))
                if (item.Length != 0)
                    outputs.Add(new SFCOutputCommand(this, item));
        }

        /// <summary>
        /// A copy for another unit; the texts are parsed again over it.
        /// </summary>
        public SFCUnitOutput Clone(SFCUnitModel newparent)
        {
            SFCUnitOutput that = new SFCUnitOutput(newparent, id);
            that.Load(condition?.Text ?? string.Empty, OutputText);
            return that;
        }

        private void OnValueChanged(object sender, System.EventArgs e)
        {
            parent?.View?.Dispatcher?.BeginInvoke(DispatcherPriority.Background, new ThreadStart(() => { parent?.View?.Update(); }));
        }
    }
}
