using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 审核流程
    /// </summary>
    [Serializable]
    public class AuditFlowInfo
    {
        /// <summary>
        /// 流程GUID
        /// </summary>
        public Guid FlowId { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// 流程说明
        /// </summary>
        public string FlowRemark { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 是否系统内置
        /// </summary>
        public bool IsSystem { get; set; }

        /// <summary>
        /// 添加人员ID
        /// </summary>
        public string AddEmpId { get; set; }

        /// <summary>
        /// 添加日期
        /// </summary>
        public DateTime AddDate { get; set; }

        /// <summary>
        /// 修改人员ID
        /// </summary>
        public string ModifyEmpId { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public int DelSign { get; set; }

        /// <summary>
        /// 删除人员ID
        /// </summary>
        public string DelEmpId { get; set; }
    }
}
