using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审批过程
    /// </summary>
    [Serializable]
    public class AuditProc
    {
        /// <summary>
        /// 审批过程GUID
        /// </summary>
        public Guid ProcId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public Guid ProjId { get; set; }

        /// <summary>
        /// 环节ID
        /// </summary>
        public Guid StepId { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// 步骤序号
        /// </summary>
        public int? StepNum { get; set; }

        /// <summary>
        /// 审批人员ID
        /// </summary>
        public string StepEmpId { get; set; }

        /// <summary>
        /// 审批人员单位ID
        /// </summary>
        public string StepCompanyId { get; set; }

        /// <summary>
        /// 审批意见
        /// </summary>
        public string StepNote { get; set; }

        /// <summary>
        /// 审批结果
        /// </summary>
        public int? StepResult { get; set; }

        /// <summary>
        /// 审批时间
        /// </summary>
        public DateTime StepTime { get; set; }
    }
}
