using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 意见征求
    /// </summary>
    [Serializable]
    public class AuditConsult
    {
        /// <summary>
        /// 意见征求GUID
        /// </summary>
        public Guid ConsultId { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public Guid ProjId { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public Guid FlowId { get; set; }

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
        /// 征求人员ID
        /// </summary>
        public string ConsultEmpId { get; set; }

        /// <summary>
        /// 被征求人员ID
        /// </summary>
        public string EmpId { get; set; }

        /// <summary>
        /// 意见
        /// </summary>
        public string ConsultNote { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }
    }
}
