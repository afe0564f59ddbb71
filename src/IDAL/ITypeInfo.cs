using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层AuditTypeInfo
    /// </summary>
    public interface ITypeInfo
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken,Guid type_id);
        /// <summary>
        /// 增加一条数据
        /// </summary>
        bool Add(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditTypeInfo model);
        /// <summary>
        /// 更新一条数据
        /// </summary>
        bool Update(string customerToken,TortaVia.NetTrmp.Audit.Model.AuditTypeInfo model);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditTypeInfo GetModel(string customerToken, Guid type_id);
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
        DataTable GetList(string customerToken, string strWhere, Common.Model.PageInfo pageInfo);
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        bool Exists(string customerToken, int u_type_id);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, Guid type_id, string del_emp_id);
        /// <summary>
        /// 删除一条数据
        /// </summary>
        bool Delete(string customerToken, int u_type_id, string del_emp_id);
        /// <summary>
        /// 批量删除数据
        /// </summary>
        bool DeleteList(string customerToken, string type_idlist, string del_emp_id);
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        TortaVia.NetTrmp.Audit.Model.AuditTypeInfo GetModel(string customerToken, int u_type_id);
        /// <summary>
        /// 根据 u_type_id 查询type_id
        /// </summary>
        Guid GetTypeID(string customerToken, int u_type_id);
        /// <summary>
        /// 根据 type_id 查询type_name
        /// </summary>
        string GetTypeName(string customerToken, Guid type_id);
        /// <summary>
        /// 根据类型名称查找相关类型
        /// </summary>
        DataTable GetList(string customerToken, string typeName, int year, Common.Model.PageInfo pageInfo);
        /// <summary>
        /// 产品（HR,Rule） 中获取审批流程支持类型的环节
        /// </summary>
        DataTable GetAuditStepByType(string customerToken, Guid auditTypeId, int yearInfo);
    }
}
