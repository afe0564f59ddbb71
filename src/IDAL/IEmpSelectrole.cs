using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层EmpSelectrole
    /// </summary>
    public interface IEmpSelectrole
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid emp_selectrole_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.EmpSelectrole model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.EmpSelectrole model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid emp_selectrole_id);
        /// <summary>
        /// 用del_sign删除一条数据
        /// </summary>
        bool DeleteDelSgin(string customerToken, Guid emp_selectrole_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string emp_selectrole_idlist);
        /// <summary>
        /// 删除一个环节的人员
        /// </summary>
        bool DeleteByStep(string customerToken, Guid step_id, Guid proj_id);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.EmpSelectrole GetModel(string customerToken, Guid emp_selectrole_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 获得查询分页数据
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 是否负责人
        /// </summary>
        bool HasEmp(string customerToken, Guid proj_id, Guid step_id, string emp_id, bool isAll);
        /// <summary>
        /// 恢复slecterrole
        /// </summary>
        bool Recover(string customerToken, string strsql);
        /// <summary>
        /// 替换项目的选定人员(一个事务)
        /// </summary>
        bool InsertList(string customerToken, List<TortaVia.NetTrmp.Audit.Model.EmpSelectrole> emp_list, Guid proj_id);
    }
}
