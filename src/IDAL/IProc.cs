using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditProc
    /// </summary>
    public interface IProc
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid proc_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditProc model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditProc model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid proc_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string proc_idlist);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditProc GetModel(string customerToken, Guid proc_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 带分页的列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 获取最大步骤
        /// </summary>
        int GetMaxStepNum(string customerToken, Guid proj_id, Guid step_id);
        /// <summary>
        /// 审批历史
        /// </summary>
        DataTable GetAuditHistory(string customerToken, string emp_id, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 审批历史(按人员、日期、类型、项目名称、审批结果查询)
        /// </summary>
        DataTable GetAuditHistory(string customerToken, string username, DateTime starDate, DateTime endDate, string auditType, string searchText, int audtiState, PageInfo pageInfo);
        /// <summary>
        /// 审批历史（审批用）
        /// </summary>
        DataTable GetAuditHistory(string customerToken, Model.Constants.StepResult step_result, string emp_id, int year, PageInfo pageInfo);
        /// <summary>
        /// 获取最小年份
        /// </summary>
        int GetMinYear(string customerToken, string cur_emp_id);
        /// <summary>
        /// 增加一个撤消提交操作
        /// </summary>
        bool AddProcForCancel(string customerToken, Guid gProjID, string sCurUsername);
        /// <summary>
        /// 项目的全部审批记录
        /// </summary>
        DataTable GetAuditResult(string customerToken, Guid projId);
    }
}
