using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditFlowInfo
    /// </summary>
    public interface IFlowInfo
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid flow_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model);
        /// <summary>
        /// 删除一条数据(置删除标识)
        /// </summary>
        bool Delete(string customerToken, Guid flow_id);
        /// <summary>
        /// 批量删除数据(置删除标识)
        /// </summary>
        bool DeleteList(string customerToken, string flow_idlist );
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditFlowInfo GetModel(string customerToken, Guid flow_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 返回当前最大的序号
        /// </summary>
        int GetMaxOrderNo(string customerToken);
        /// <summary>
        /// 流程各环节的动作ID,以|分隔
        /// </summary>
        string GetFlowActionIDs(string customerToken, Guid flow_id, bool isAll);
        /// <summary>
        /// 批量删除数据(置删除标识,记录删除人与时间)
        /// </summary>
        bool DeleteList(string customerToken, string flow_idlist, string del_emp_id);
        /// <summary>
        /// 返回流程名称
        /// </summary>
        string GetFlowName(string customerToken, Guid flow_id);
    }
}
