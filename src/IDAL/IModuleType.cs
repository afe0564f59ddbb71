using System;
using System.Collections.Generic;
using System.Data;
using TortaVia.NetTrmp.Audit.Model;
using TortaVia.NetTrmp.Common.Model;
namespace TortaVia.NetTrmp.Audit.IDAL
{
    /// <summary>
    /// 接口层ModuleType
    /// </summary>
    public interface IModuleType
    {
        /// <summary>
        /// 数据是否存在表Audit_ModuleType
        /// </summary>
        bool Exists(string customerToken,Guid ID );
        /// <summary>
        /// 向表Audit_ModuleType 插入实体Model的数据
        /// </summary>
        bool Add(string customerToken,Model.ModuleType model);
        /// <summary>
        /// 修改表Audit_ModuleType 实体Model对应数据
        /// </summary>
        bool Update(string customerToken,Model.ModuleType model);
        /// <summary>
        /// 删除表Audit_ModuleType 数据
        /// </summary>
        bool Delete(string customerToken,Guid ID );
        /// <summary>
        /// 指定条件查询列表表Audit_ModuleType的数据，并返回强类型实体
        /// </summary>
        T[] Search<T>(string customerToken, Guid? ID, int? ModuleCode, string ModuleName, bool IsSearchAuditTypeID, Guid? AuditTypeID, int? RelationType, PageInfo pageInfo) where T : Model.ModuleType, new();
        /// <summary>
        /// 指定条件查询列表表Audit_ModuleType的数据，并返回通用数据表DataTable
        /// </summary>
        DataTable GetList(string customerToken, Guid? ID, int? ModuleCode, string ModuleName, bool IsSearchAuditTypeID, Guid? AuditTypeID, int? RelationType, PageInfo pageInfo);
    }
}
