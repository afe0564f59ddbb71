/*
 * Builds a customer database from Audit.sql and seeds it with an approval type, an action, a role
 * with its member, a two-step flow and this year's authorisation. It then submits one project at
 * the flow's first step, lists the to-do items for zhangsan, and records zhangsan's passed
 * approval. After that it moves the project to the next step, saves it, and prints the approval
 * history and the current step. Every call uses the same customer token, and the order matters:
 * the steps must exist before the project reads the flow's first step id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using TortaVia.NetTrmp.Audit.Model.Constants;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using M = TortaVia.NetTrmp.Audit.Model;

// A caller of the audit DAL: one project submitted, approved by a role member, moved to the next step.
const string token = "demo";
var helper = ClassInstance.GetSqlHelper(token);

// the customer's database: the schema, and two people of one company from the wider program
string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Audit.sql"));
// Multiline lets ^ and $ match at each line, so any line holding only GO (in any case) splits the
// script into batches; GO is a client-side separator the server would reject.
foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
{
    // The split leaves empty or whitespace-only pieces, for example after a trailing GO, so they
    // are skipped.
    if (batch.Trim().Length > 0) helper.ExecuteNonQuery(batch);
}
// The id "hq" is repeated literally in the People insert below and in the project's CompanyId.
helper.ExecuteNonQuery("insert into Company(ID,Name) values (@id,@name)", new[] { new SqlParameter("@id", "hq"), new SqlParameter("@name", "Head office") });
foreach (var (user, name) in new[] { ("zhangsan", "Zhang San"), ("lisi", "Li Si") })
{
    helper.ExecuteNonQuery("insert into People(Username,Name,Company) values (@u,@n,'hq')", new[] { new SqlParameter("@u", user), new SqlParameter("@n", name) });
}

// an approval type, an action, a flow with two steps done by one role, the role's member, this year's authorisation
int year = DateTime.Now.Year;
var type = new M.AuditTypeInfo { TypeId = Guid.NewGuid(), UTypeId = 1, TypeName = "Contract", AddDate = DateTime.Now, AddEmpId = "admin", IsEnabled = 1 };
new AuditTypeInfo().Add(token, type);
var action = new M.AuditActionInfo { ActionId = Guid.NewGuid(), ActionName = "Approve", OrderNo = 1, AddDate = DateTime.Now, AddEmpId = "admin" };
new AuditActionInfo().Add(token, action);
var role = new M.AuditRoleInfo { RoleId = Guid.NewGuid(), RoleName = "Department head", AddDate = DateTime.Now, AddEmpId = "admin" };
new AuditRoleInfo().Add(token, role);
new AuditEmpRole().AddBatch(token, role.RoleId, "admin", "zhangsan");
var flow = new M.AuditFlowInfo { FlowId = Guid.NewGuid(), FlowName = "Contract flow", OrderNo = 1, AddDate = DateTime.Now, AddEmpId = "admin" };
new AuditFlowInfo().Add(token, flow);
// Both steps use the same action and role and differ only in StepOrderNo, 1 and 2.
for (int order = 1; order <= 2; order++)
{
    new AuditStepInfo().Add(token, new M.AuditStepInfo { StepId = Guid.NewGuid(), FlowId = flow.FlowId, ActionId = action.ActionId, RoleId = role.RoleId, StepOrderNo = order, AddDate = DateTime.Now, AddEmpId = "admin" });
}
new AuditFlowType().Add(token, new M.AuditFlowType { FlowTypeId = Guid.NewGuid(), TypeId = type.TypeId, FlowId = flow.FlowId, YearInfo = year, AddDate = DateTime.Now, AddEmpId = "admin" });

// a project submitted at the flow's first step
var steps = new AuditStepInfo();
var proj = new M.AuditProj
{
    ProjId = Guid.NewGuid(), ProjName = "Contract 2026-001", TypeId = type.TypeId, FlowId = flow.FlowId, StepId = steps.GetFirstStepID(token, flow.FlowId),
    RoleId = role.RoleId, CompanyId = "hq", TableName = "audit_proj", KeyName = "proj_id", AuditName = "audit_value", YearInfo = year, AddEmpId = "lisi", AddDate = DateTime.Now
};
new AuditProj().Add(token, proj);

Console.WriteLine("To-do list of zhangsan:");
foreach (DataRow row in new Audit().GetToAuditList(token, "zhangsan").Rows)
{
    Console.WriteLine("  " + row["proj_name"] + " (company " + row["company_id"] + ")");
}

// zhangsan approves; the project moves on to the next step
new AuditProc().Add(token, new M.AuditProc { ProcId = Guid.NewGuid(), ProjId = proj.ProjId, StepId = proj.StepId, RoleId = role.RoleId, StepNum = 1, StepEmpId = "zhangsan", StepCompanyId = "hq", StepNote = "Agreed", StepResult = (int)StepResult.Passed, StepTime = DateTime.Now });
// According to the interface this yields an empty Guid when no step follows; here it is the step
// with order 2.
proj.StepId = steps.GetNextStepID(token, flow.FlowId, proj.StepId);
proj.ModifyDate = DateTime.Now;
new AuditProj().Update(token, proj);

Console.WriteLine("Approval history of zhangsan:");
// A new PageInfo asks for page 1 with 20 rows.
foreach (DataRow row in new AuditProc().GetAuditHistory(token, StepResult.Passed, "zhangsan", year, new PageInfo()).Rows)
{
    Console.WriteLine("  " + row["proj_name"] + ": " + (StepResult)Convert.ToInt32(row["step_result"]) + " by " + row["step_emp_id"] + ", \"" + row["step_note"] + "\" at " + row["step_time"]);
}
// Any id other than the first step's prints "second", including an empty Guid.
Console.WriteLine("Step now: " + (proj.StepId == steps.GetFirstStepID(token, flow.FlowId) ? "first" : "second"));
