/*
 * Defines the data-access contract for audit role membership records, the AuditEmpRole rows that
 * tie an employee to a role and a responsible company id. Every call takes a customerToken, which
 * implementations use to pick the database. The first group works on single rows by emp_role_id,
 * and on lists selected by raw where-text, by a top count or by PageInfo paging. The rest work on
 * a role_id plus employee ids, covering batch adds, removals, company lookup, membership tests and
 * a joined listing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditEmpRole
    /// </summary>
    public interface IEmpRole
    {
        #region  BasicMethod

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid emp_role_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, AuditEmpRole model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, AuditEmpRole model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid emp_role_id);
        /// <summary>
        /// Takes several emp_role_id values in one comma-separated string. The SQL Server
        /// implementation accepts them with or without surrounding single quotes and marks the
        /// matching rows deleted. It returns false when no usable id remains or when no row
        /// matched.
        /// </summary>
        bool DeleteList(string customerToken, string emp_role_idlist);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        AuditEmpRole GetModel(string customerToken, Guid emp_role_id);
 	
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

        #endregion BasicMethod

        /// <summary>
        /// 批量添加
        /// </summary>
        bool AddBatch(string customerToken, List<AuditEmpRole> list);

        /// <summary>
        /// 批量添加，role_id与emp_id相同的情况下覆盖数据，其他信息不变写成del_sign=0
        /// </summary>
        int AddBatch(string customerToken, Guid role_id, string add_emp_id, params string[] emp_ids);

        /// <summary>
        /// 删除角色中的人员
        /// </summary>
        int DelRoleEmp(string customerToken, Guid role_id, string del_emp_id, DateTime del_date, params string[] empID);

        /// <summary>
        /// 获取员工单位ID
        /// </summary>
        string GetCompanyID(string customerToken, Guid cur_role_id, string emp_id);

        /// <summary>
        /// 是否有人员内的人员，isAll=True则查找所有，isAll=false则只查询未删除
        /// </summary>
        bool HasEmp(string customerToken, Guid role_id, string emp_id, bool isAll);

        /// <summary>
        /// 更新角色中员工的负责单位
        /// </summary>
        bool UpdateEmpCompanyID(string customerToken, Guid role_id, string empID, string emp_company_id);

        /// <summary>
        /// 判断角色是否能管理下级单位
        /// </summary>
        bool CanCovernCompanyUnderRole(string customerToken, Guid role_id, string emp_id, string company_id);
        /// <summary>
        /// 获取列表数据(友好数据，获取员工名称等友好信息)
        /// </summary>
        DataTable GetListOfFrindlyData(string customerToken, Guid role_id, string emp_id, string emp_name, string company_id, string sortField, string sortType, PageInfo pageInfo);
    }
}
