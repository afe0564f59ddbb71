using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 环节选定人员
    /// </summary>
    [Serializable]
    public class EmpSelectrole
    {
        /// <summary>
        /// 选定人员GUID
        /// </summary>
        public Guid EmpSelectroleId { get; set; }

        /// <summary>
        /// 环节ID
        /// </summary>
        public Guid StepId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public Guid ProjId { get; set; }

        /// <summary>
        /// 负责公司ID
        /// </summary>
        public string RoleCompanyId { get; set; }

        /// <summary>
        /// 人员ID
        /// </summary>
        public string EmpId { get; set; }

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
    }
}
