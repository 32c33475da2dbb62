/*
 * Builds PLC logic expressions as text joined by && and ||, adding parentheses so that an Or chain
 * followed by And is grouped first. Each opening parenthesis carries a four-digit hex id, which is
 * the smallest id seen so far. PLCOutputExpr pairs such an expression with the instruction block
 * whose trailing output instructions it drives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 表达式字符串构造器
    /// </summary>
    public class PLCStringBuilder
    {
        /// <summary>
        /// 运算符
        /// </summary>
        public enum Operations
        {
            None = 0, And, Or
        } ;

        /// <summary>
        /// Holds the expression body. When a group is closed, its ")" is written here, but the
        /// matching opening parenthesis is kept out and added by ToString from leftids.
        /// </summary>
        protected StringBuilder basebuilder;
        /// <summary>
        /// 头部补全的左括号对应的行号
        /// </summary>
        protected List<int> leftids;

        /// <summary>
        /// 行号的最小值，用于标记
        /// </summary>
        protected int minid;

        /// <summary>
        /// 末尾的运算符类型
        /// </summary>
        protected Operations rightop;

        public PLCStringBuilder(string uexpr, int uid)
        {
            basebuilder = new StringBuilder(uexpr);
            leftids = new List<int>();
            minid = uid;
            rightop = Operations.None;
        }
        /// <summary>
        /// The copy takes the other builder's text with its prefixed parentheses already built in.
        /// Its own leftids therefore starts empty, while minid and rightop carry over.
        /// </summary>
        public PLCStringBuilder(PLCStringBuilder that)
        {
            basebuilder = new StringBuilder(that.ToString());
            leftids = new List<int>();
            minid = that.minid;
            rightop = that.rightop;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // Walks leftids backwards so the most recently closed group, which wraps every earlier
            // one, gets the outermost parenthesis.
            for (int id = leftids.Count() - 1; id >= 0; id --)
            {
                int lid = leftids[id];
                result.Append(string.Format("{0:x4}(", lid));
            }
            result.Append(basebuilder.ToString());
            return result.ToString();
        }

        /// <summary>
        /// 添加一个字面常量，并等价于一个运算
        /// </summary>
        /// <param name="uexpr"></param>
        /// <param name="uid"></param>
        /// <param name="op"></param>
        public void Append(string uexpr, int uid, Operations op)
        {
            // An Or chain followed by And must be closed first, because && binds tighter. Example:
            // starting from "A" with id 5, Append("B",3,Or) then Append("C",7,And) records 3, and
            // ToString gives "0003(A||B)&&C".
            if (rightop == Operations.Or && op == Operations.And)
            {
                leftids.Add(minid);
                basebuilder.Append(")");
            }

            switch(op)
            {
                case Operations.And:
                    basebuilder.Append("&&");
                    break;

                case Operations.Or:
                    basebuilder.Append("||");
                    break;

                default:
                    break;
            }
            basebuilder.Append(uexpr);
            rightop = op;
            // minid keeps the lowest id across the whole expression and becomes the label of the
            // next parenthesis opened.
            minid = Math.Min(minid, uid);
        }

        /// <summary>
        /// 添加另一个表达式构造器，并等价于一个运算
        /// </summary>
        /// <param name="that"></param>
        /// <param name="op"></param>
        public void Append(PLCStringBuilder that, Operations op)
        {
            if (rightop == Operations.Or && op == Operations.And)
            {
                leftids.Add(minid);
                basebuilder.Append(")");
            }

            switch (op)
            {
                case Operations.And:
                    basebuilder.Append("&&");
                    break;

                case Operations.Or:
                    basebuilder.Append("||");
                    break;

                default:
                    break;
            }
            // If the appended builder itself ends in an Or chain, it is wrapped in place under its
            // own minid so it binds as a single operand of &&.
            if (that.rightop == Operations.Or && op == Operations.And)
                basebuilder.Append(string.Format("{0:x4}({1:s})", that.minid, that.ToString()));
            else
                basebuilder.Append(string.Format("{1:s}", that.minid, that.ToString()));
            // The tail operator becomes op, whatever operator ends the appended builder.
            rightop = op;
            minid = Math.Min(minid, that.minid);
        }
    }

    public class PLCOutputExpr
    {
        protected PLCInstBlock output;
        /// <summary>
        /// 此程序块依赖的输出步骤
        /// </summary>
        public PLCInstBlock Output
        {
            get { return output; }
        }

        /// <summary>
        /// 迭代器枚举，从末尾向前枚举出连续的输出指令
        /// </summary>
        public IEnumerable <PLCOriginInst> Outputs
        {
            get
            {
                // Walks backwards from the block's last instruction through the parent's list. It
                // stops at the first non-OUT instruction or at index 0, so only the unbroken run
                // of outputs ending the block is yielded, last first.
                for (int id = output.End; id >= 0; id--)
                {
                    PLCOriginInst inst = output.Parent.Insts[id];
                    if (PLCOriginInst.FormatOfNames[inst[0]].Action != PLCOriginInst.Actions.OUT)
                        yield break;
                    yield return inst;
                }
            }
        }

        protected PLCStringBuilder expr;
        /// <summary>
        /// 此程序块的逻辑表达式
        /// </summary>
        public PLCStringBuilder Expr
        {
            get { return expr; }
        }

        public PLCOutputExpr(PLCInstBlock _output, PLCStringBuilder _expr)
        {
            output = _output;
            expr = _expr;
        }

    }
}
