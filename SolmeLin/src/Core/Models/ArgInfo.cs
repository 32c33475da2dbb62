/*
 * Exposes a ladder diagram argument as a value entry, reading its name and comment from the
 * wrapped argument. It also keeps the parent value manager's entry in step when the argument is
 * renamed. Before the name changes, the entry is removed under the old name; after the change, it
 * is added back under the new one. Call Dispose to detach the handlers.
 */
using System;

namespace SolmeLin.Core.Models
{
    public class ArgInfo : ValueInfo, IArgInfo
    {
        /// <summary>
        /// Set in the constructor and cleared by Dispose; after that, Name and Comment return their
        /// fallback values.
        /// </summary>
        private LadderDiagramModel diagram;
        private LadderDiagramArgument argument;

        /// <summary>
        /// 梯形图参数构造函数
        /// </summary>
        /// <param name="_parent">父对象</param>
        /// <param name="_prototype">参数值</param>
        /// <param name="_diagram">梯形图</param>
        /// <param name="_argument">梯形图参数</param>
        public ArgInfo(IValueManager _parent,ValuePrototype _prototype, LadderDiagramModel _diagram, LadderDiagramArgument _argument) : base(_parent,_prototype, 0)
        {
            diagram = _diagram;
            argument = _argument;

            // The argument holds these handlers, so it keeps this instance alive until Dispose
            // unsubscribes them.
            argument.PropertyChanging += OnArgumentPropertyChanging;
            argument.PropertyChanged += OnArgumentPropertyChanged;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        public override void Dispose()
        {
            argument.PropertyChanging -= OnArgumentPropertyChanging;
            argument.PropertyChanged -= OnArgumentPropertyChanged;
            diagram = null;
            argument = null;
        }

        /// <summary>
        /// 梯形图
        /// </summary>
        public LadderDiagramModel Diagram
        {
            get
            {
                return diagram;
            }
        }
        ILadderDiagramModel IArgInfo.Diagram { get { return diagram; } }

        /// <summary>
        /// 梯形图参数
        /// </summary>
        public LadderDiagramArgument Argument
        {
            get
            {
                return argument;
            }
        }
        ILadderDiagramArgument IArgInfo.Argument { get { return argument; } }

        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Falls back to "NULL0" once Dispose has cleared the argument.
                return argument?.Name ?? "NULL0";
            }
        }

        /// <summary>
        /// 原始名字，现在与名称等价
        /// </summary>
        public override string OriginName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// 注释
        /// </summary>
        public override string Comment
        {
            get
            {
                return argument?.Comment ?? string.Empty;
            }
            set
            {
                // After Dispose, setting a comment is silently ignored.
                if (argument != null)
                {
                    argument.Comment = value;
                }
            }
        }

        /// <summary>
        /// 梯形图参数属性准备修改时触发
        /// </summary>
        /// <param name="sender">梯形图参数</param>
        /// <param name="e">参数事件</param>
        private void OnArgumentPropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            // The argument still has its old name at this point, so the removal uses the old key.
            // For example, renaming "a" to "b" removes "a" here, and the handler below adds the
            // entry back as "b".
            if (e.PropertyName.Equals("Name"))
            {
                Parent?.RemoveArg(diagram, argument.Name);
            }
        }

        /// <summary>
        /// 属性修改之后触发
        /// </summary>
        /// <param name="sender">梯形图参数</param>
        /// <param name="e">参数事件</param>
        private void OnArgumentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Name"))
            {
                // Re-registers under the new name before telling listeners that Name changed.
                Parent?.AddArg(this);
                InvokePropertyChanged("Name");
            }
            if (e.PropertyName.Equals("Comment"))
            {
                InvokePropertyChanged("Comment");
            }
        }
    }
}
