/*
 * Pairs a unit model with an integer position, and both are read-only after construction.
 */
using SolmeLin.Core.Models;
using System;

namespace SolmeLin.Core.Generate
{
    public class FBDLogicalGraphLabel : IDisposable
    {
        //核心
        private FBDUnitModel core;
        //位置
        private int pos;

        //构造语句
        public FBDLogicalGraphLabel(FBDUnitModel _core, int _pos)
        {
            core = _core;
            pos = _pos;
        }

        //Dispose将会断开与核心之间的连接
        public void Dispose()
        {
            // Only the core reference is released; Pos keeps its value after Dispose.
            core = null;
        }

        public FBDUnitModel Core
        {
            get
            {
                return core;
            }
        }

        public int Pos
        {
            get
            {
                return pos;
            }
        }
    }
}
