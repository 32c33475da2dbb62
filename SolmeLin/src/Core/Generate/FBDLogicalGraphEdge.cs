/*
 * Represents one edge of the logical graph. It links a from vertex to a to vertex, carries the
 * unit model the edge stands for and up to two value models, and has a slot for an error. The
 * endpoints and the error can be changed after construction, while the unit and the values are
 * fixed once the edge is built.
 */
using SolmeLin.Core.Models;
using SolmeLin.Properties;
using System;
using System.Linq;

namespace SolmeLin.Core.Generate
{
    /// <summary>
    /// 顶点与顶点之间的边
    /// </summary>
    public class FBDLogicalGraphEdge : IDisposable
    {
        //标记边的两个顶点
        private FBDLogicalGraphVertex from;
        private FBDLogicalGraphVertex to;

        //边上类别，即核心类别
        private FBDUnitModel unit;

        //若有数据，数据存储于此
        private FBDValueModel val0;
        private FBDValueModel val1;

        //出错情形，顶点最终整理之后将会标明出错情形
        private FBDLogicalGraphError error;

        //构造语句，前后两顶点，中间核类型，两个数据
        public FBDLogicalGraphEdge(FBDLogicalGraphVertex _from, FBDLogicalGraphVertex _to, FBDUnitModel _unit, FBDValueModel _val0, FBDValueModel _val1)
        {
            from = _from;
            to = _to;
            unit = _unit;
            val0 = _val0;
            val1 = _val1;
        }

        //无数据的构造语句
        public FBDLogicalGraphEdge(FBDLogicalGraphVertex _from, FBDLogicalGraphVertex _to, FBDUnitModel _unit)
        {
            from = _from;
            to = _to;
            unit = _unit;
            // Both values stay null here, so code reading Val0 or Val1 must handle null for edges
            // built without data.
            val0 = null;
            val1 = null;
        }

        //Dispose语句会将类清空
        public void Dispose()
        {
            // Only the endpoint, unit and value references are dropped; the error field keeps
            // whatever was assigned to it.
            from = null;
            to = null;
            unit = null;
            val0 = null;
            val1 = null;
        }

        //属性构造语句
        public FBDLogicalGraphVertex From
        {
            get
            {
                return from;
            }

            // Public setters let an edge be re-pointed to other vertices after it is created,
            // unlike Unit, Val0 and Val1, which have no setter.
            set
            {
                from = value;
            }
        }

        public FBDLogicalGraphVertex To
        {
            get
            {
                return to;
            }

            set
            {
                to = value;
            }
        }

        public FBDUnitModel Unit
        {
            get
            {
                return unit;
            }
        }

        public FBDValueModel Val0
        {
            get
            {
                return val0;
            }
        }

        public FBDValueModel Val1
        {
            get
            {
                return val1;
            }
        }

        /// <summary>
        /// Null until something assigns it, since neither constructor sets the error.
        /// </summary>
        public FBDLogicalGraphError Error
        {
            get
            {
                return error;
            }

            set
            {
                error = value;
            }
        }
    }
}
