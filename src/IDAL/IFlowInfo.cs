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
        bool Exists(string customerToken, Guid flow_id);
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model);
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditFlowInfo model);
        bool Delete(string customerToken, Guid flow_id);
        bool DeleteList(string customerToken, string flow_idlist );
        TortaVia.NetTrmp.Audit.Model.AuditFlowInfo GetModel(string customerToken, Guid flow_id);
        DataTable GetList(string customerToken, string strWhere);
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        int GetMaxOrderNo(string customerToken);
        string GetFlowActionIDs(string customerToken, Guid flow_id, bool isAll);
        bool DeleteList(string customerToken, string flow_idlist, string del_emp_id);
        string GetFlowName(string customerToken, Guid flow_id);
    }
}
