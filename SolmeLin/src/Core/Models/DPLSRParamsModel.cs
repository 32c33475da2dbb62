/*
 * Gives the DPLSR form of the pulse-segment parameter model. The element turns its frequency and
 * pulse-count grid strings back into numbers. The model recognises a matching program block and
 * resizes its element list with DPLSR elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeLin.Utility;

namespace SolmeLin.Core.Models
{
    /// <summary>
    /// DPLSR参数化配置的元素 2018-11-19
    /// </summary>
    class DPLSRParamsElement:PLSRParamsElement
    {
        /// <summary>
        /// 构造函数 2018-11-19
        /// </summary>
        public DPLSRParamsElement(DPLSRParamsModel _parent, int _id) : base(_parent, _id)
        {
        }
        /// <summary>
        /// 将数据表格中的数据加载到实例中 2018-11-19
        /// </summary>
        public override void LoadFromDataGrid()
        {
            // int.Parse throws on text that is not an integer; if the frequency parses but the
            // pulse count fails, freq is already updated.
            freq = int.Parse(freq_s);
            number = int.Parse(number_s);
        }
    }
    /// <summary>
    /// DPLSR参数化配置模型 2018-11-19
    /// </summary>
    public class DPLSRParamsModel : PLSRParamsModel
    {
        /// <summary>
        /// 构造函数 2018-11-19
        /// </summary>
        public DPLSRParamsModel(FuncBlock_Local flocal):base(flocal)
        {
        }
        /// <summary>
        /// 检查program子块头是否含有[PLSRParams]属性修饰符 2018-11-19
        /// </summary>
        public static bool Assert(FuncBlock_Local flocal)
        {
            // True only for a block whose function model has [PLSRParams] in its attribute text
            // and exactly one DWORD argument; a missing header or model gives false instead of
            // throwing.
            return flocal?.FuncHeader?.FuncModel != null &&  //判断该文件块类型是否有[PLSRParams]属性
                flocal.FuncHeader.FuncModel.Attribute.Contains("[PLSRParams]") && flocal.FuncHeader.FuncModel.ArgCount == 1 && flocal.FuncHeader.FuncModel.GetArgType(0).Trim().Equals("DWORD");
        }
        public override int Count
        {
            get
            {
                return base.Count;
            }
            // Values outside 0..64 are ignored. Growing appends elements whose ID is their index,
            // e.g. going from 2 to 4 adds IDs 2 and 3, and shrinking drops elements from the end.
            set
            {
                //验证value的合法性
                if (value < 0 || value > 64) return;
                //增加元素
                while (pg.Count() < value)
                    pg.Add(new DPLSRParamsElement(this, pg.Count()));
                //删除元素
                while (pg.Count() > value)
                    pg.Remove(pg.Last());
            }
        }
    }
}
