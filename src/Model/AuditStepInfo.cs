/*
 * Holds one step of an audit flow: the flow, action and role it belongs to, its order, repeat
 * count, who added or changed it and when, a delete mark and a manual-or-auto flag. DataRowToModel
 * fills it from a DataRow whose columns use snake_case names such as step_id and del_sign.
 */
using System;
using System.Data;

namespace TortaVia.NetTrmp.Audit.Model
{
    /// <summary>
    /// 流程环节
    /// </summary>
    [Serializable]
    public class AuditStepInfo
    {
        /// <summary>
        /// 环节GUID
        /// </summary>
        public Guid StepId { get; set; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public Guid FlowId { get; set; }

        /// <summary>
        /// 动作ID
        /// </summary>
        public Guid ActionId { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// 环节顺序
        /// </summary>
        public int StepOrderNo { get; set; }

        /// <summary>
        /// 重复次数
        /// </summary>
        public int? StepRepeatNo { get; set; }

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
        /// 是否自动(0为手动)
        /// </summary>
        public int isauto { get; set; }

        /// <summary>
        /// 数据行转为实体
        /// </summary>
        public static AuditStepInfo DataRowToModel(DataRow row)
        {
            // Each column is read through ToString, and DBNull gives an empty string, so a null
            // column leaves the default value in place: Guid.Empty, 0, DateTime.MinValue, or null
            // for the nullable and string properties. A column missing from the row throws
            // ArgumentException, and text that cannot be parsed throws FormatException.
            AuditStepInfo model = new AuditStepInfo();
            if (row["step_id"].ToString() != "") model.StepId = new Guid(row["step_id"].ToString());
            if (row["flow_id"].ToString() != "") model.FlowId = new Guid(row["flow_id"].ToString());
            if (row["action_id"].ToString() != "") model.ActionId = new Guid(row["action_id"].ToString());
            if (row["role_id"].ToString() != "") model.RoleId = new Guid(row["role_id"].ToString());
            if (row["step_order_no"].ToString() != "") model.StepOrderNo = int.Parse(row["step_order_no"].ToString());
            // For example, a null step_repeat_no leaves StepRepeatNo null rather than 0, so
            // callers can tell "not set" from zero.
            if (row["step_repeat_no"].ToString() != "") model.StepRepeatNo = int.Parse(row["step_repeat_no"].ToString());
            // Dates go to text in the current culture and are parsed back in that same culture.
            // The default text form has no fractions of a second.
            if (row["add_date"].ToString() != "") model.AddDate = DateTime.Parse(row["add_date"].ToString());
            // An empty string column stays null here, not "".
            if (row["add_emp_id"].ToString() != "") model.AddEmpId = row["add_emp_id"].ToString();
            if (row["modify_date"].ToString() != "") model.ModifyDate = DateTime.Parse(row["modify_date"].ToString());
            if (row["modify_emp_id"].ToString() != "") model.ModifyEmpId = row["modify_emp_id"].ToString();
            if (row["del_sign"].ToString() != "") model.DelSign = int.Parse(row["del_sign"].ToString());
            if (row["isauto"].ToString() != "") model.isauto = int.Parse(row["isauto"].ToString());
            return model;
        }
    }
}
