using System;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 流程授权
    /// </summary>
    [Serializable]
    public class AuditFlowType
    {
        /// <summary>
        /// 流程授权GUID
        /// </summary>
        public Guid FlowTypeId { get; set; }

        /// <summary>
        /// 审核类型ID
        /// </summary>
        public Guid TypeId { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public Guid FlowId { get; set; }

        /// <summary>
        /// 年度
        /// </summary>
        public int YearInfo { get; set; }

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
        /// 删除人员ID
        /// </summary>
        public string DelEmpId { get; set; }

        /// <summary>
        /// 删除标识
        /// </summary>
        public int DelSign { get; set; }

        /// <summary>
        /// 适用资源过滤条件
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderIndex { get; set; }
    }
}
