using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审核角色
    /// </summary>
    [Serializable]
    public class AuditRoleInfo
    {
        /// <summary>
        /// 角色GUID
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }

        /// <summary>
        /// 角色说明
        /// </summary>
        public string RoleRemark { get; set; }

        /// <summary>
        /// 是否系统内置
        /// </summary>
        public bool IsSystem { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 添加人员ID
        /// </summary>
        public string AddEmpId { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// 修改人员ID
        /// </summary>
        public string ModifyEmpId { get; set; }

        /// <summary>
        /// 是否删除(del_sign)
        /// </summary>
        public bool IsDeleted { get; set; }
    }
}
