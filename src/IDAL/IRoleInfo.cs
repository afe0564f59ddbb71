using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditRoleInfo
    /// </summary>
    public interface IRoleInfo
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, Guid role_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken, Model.AuditRoleInfo model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken, Model.AuditRoleInfo model);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid role_id);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        Model.AuditRoleInfo GetModel(string customerToken, Guid role_id);
        /// <summary>
        /// 获得数据列表
        /// </summary>
        DataTable GetList(string customerToken, string strWhere);
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        DataTable GetList(string customerToken, int Top, string strWhere, string filedOrder);
        /// <summary>
        /// 获得查询分页数据(这个方法是SQLHelper_Extend类里的)
        /// </summary>
        DataTable GetList(string customerToken, string strWhere, PageInfo pageInfo);
        /// <summary>
        /// 根据角色ID得到对应的角色名
        /// </summary>
        string GetRoleName(string customerToken, Guid role_id);
        /// <summary>
        /// (自定义)批量删除角色(就是把删除标记设为删除)
        /// </summary>
        bool DeleteList(string customerToken, string role_idlist);
        /// <summary>
        /// 查询审批流角色对应的审批员
        /// </summary>
        DataTable GetAuditRole(string customerToken, string userName);
        /// <summary>
        /// 获取员工的角色信息
        /// </summary>
        DataTable GetAuditRoleData(string customerToken, string[] roleName, string userName);
    }
}
