using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层Audit
    /// </summary>
    public interface IAudit
    {
        /// <summary>
        /// 返回指定人的代办项目数量
        /// </summary>
        int GetCountToAudit(string customerToken, string emp_id);
        /// <summary>
        /// 获取已审核的项目列表
        /// </summary>
        DataTable GetAuditedList(string customerToken, int result, string emp_id, int year);
        /// <summary>
        /// 返回指定人的代办项目列表
        /// </summary>
        DataTable GetToAuditList(string customerToken, string emp_id);
        /// <summary>
        /// 查询版头信息
        /// </summary>
        DataTable GetFlowInfoOfAuditType(string customerToken, int year, string type_name, DateTime config_date, PageInfo pageInfo);
        /// <summary>
        /// 设置项目审核标志
        /// </summary>
        bool SetProjAuditResult(string customerToken, string table_name, string keyColumnName, Guid proj_id, string auditStateColumnName, int result);
        /// <summary>
        /// 获取审批状态
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.Constants.StepResult GetProjAuditState(string customerToken, Guid proj, string table_name, string key_name, string name);
    }
}
