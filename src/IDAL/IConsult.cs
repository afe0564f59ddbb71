using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditConsult
    /// </summary>
    public interface IConsult
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid consult_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditConsult model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, TortaVia.NetTrmp.Audit.Model.AuditConsult model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid consult_id);
        /// <summary>
        /// 根据项目ID删除征求意见表
        /// </summary>
        bool DeleteByProjID(string customerToken, Guid proj_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string consult_idlist);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditConsult GetModel(string customerToken, Guid consult_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top,string strWhere,string filedOrder);
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 根据条件获取意见征求ID 值索引字段： 项目id、流程ID 、环节ID、 部门ID 、步骤序号、音指征求人 ，唯一
        /// </summary>
        Guid Exists(string customerToken, Guid proj_id, Guid flow_id, Guid role_id, Guid step_id, int step_num, string consult_emp_id);
        /// <summary>
        /// 获取意见征求表和项目表联合查询列表数据
        /// </summary>
        DataTable GetConsultJoinProjList(string customerToken, string strWhere, string sortField, string sortType, PageInfo pageInfo);
        /// <summary>
        /// 获取意见征求列表
        /// </summary>
        DataTable GetConsultJoinList(string customerToken, string username, string auditType, DateTime startDate, DateTime endDate, string searchText, PageInfo pageInfo);
    }
}
