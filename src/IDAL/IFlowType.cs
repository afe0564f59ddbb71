using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditFlowType
    /// </summary>
    public interface IFlowType
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid flow_type_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowType model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowType model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid flow_type_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string flow_type_idlist);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditFlowType GetModel(string customerToken, Guid flow_type_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 判断指定年度中类型是否已存在过流程授权
        /// </summary>
        Guid HasType(string customerToken, int year, Guid type_id);
        /// <summary>
        /// 获取授权中的最小年度
        /// </summary>
        int GetMinYear(string customerToken);
        /// <summary>
        /// 获取符合条件的授权列表
        /// </summary>
        List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> GetModelList(string customerToken, Guid type_id, int year);
        /// <summary>
        /// 复制上年度的流程授权
        /// </summary>
        bool CopyFlowType(string customerToken, int iCurYear, int iPrevYear, string sCurUserName);
        /// <summary>
        /// 获取协调后合适的流程类型
        /// </summary>
        List<TortaVia.NetTrmp.Audit.Model.AuditFlowType> GetAppropriateModelList(string customerToken, Guid type_id, int year, string formatedResource);
    }
}
