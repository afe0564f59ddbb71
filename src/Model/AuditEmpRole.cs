using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审核人员
    /// </summary>
    [Serializable]
    public class AuditEmpRole
    {
        /// <summary>
        /// 审核人员GUID
        /// </summary>
        public Guid EmpRoleId { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string EmpId { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// 负责公司ID
        /// </summary>
        public string RoleCompanyId { get; set; }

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
        /// 删除标识
        /// </summary>
        public int DelSign { get; set; }



        /// <summary>
        /// Not a column of audit_emp_role: Add and Update do not write it, and GetModel does not
        /// fill it. Employee names from People come back only as the emp_name column of
        /// GetListOfFrindlyData.
        /// </summary>
        public string EmpName { get; set; }
    }
}
