/*
 * Provides the shared test database and helpers that insert rows of the wider program. The first
 * read of Token runs Audit.sql for customer "demo", and every builder below reads Token first, so
 * the script always runs before any insert. Each builder fills required fields with fixed "admin"
 * and Now values, inserts through the matching data-access class and returns the model so tests
 * can compare values read back. AddPerson and AddCompany write People and Company rows directly
 * with SQL parameters.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using M = TortaVia.NetTrmp.Audit.Model;
using TortaVia.Utility.DataBase;

namespace Audit.Tests
{
    /// <summary>
    /// The customer of NetTrmp.json, its database set up once from Audit.sql, and rows of the wider program.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Lazy's default thread-safety mode runs the script only once even if tests start in
        /// parallel.
        /// </summary>
        private static readonly Lazy<string> token = new Lazy<string>(() =>
        {
            var helper = ClassInstance.GetSqlHelper("demo");
            var script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Audit.sql"));
            // The script is split on lines holding only GO, a batch separator of SQL tools rather
            // than a T-SQL statement; Multiline makes ^ and $ match at each line.
            foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                // Blank pieces, such as text after the final GO, are skipped.
                if (batch.Trim().Length > 0) helper.ExecuteNonQuery(batch);
            }
            return "demo";
        });

        public static string Token => token.Value;

        /// <summary>
        /// Goes through Token, so the script has run before any helper call here.
        /// </summary>
        public static SqlHelper Helper => ClassInstance.GetSqlHelper(Token);

        public static string[] Column(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();

        /// <summary>
        /// For "e", the result is "e" plus the first 10 hex characters of a new GUID, 11 characters
        /// in all.
        /// </summary>
        public static string NewName(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10);

        public static void AddPerson(string username, string name, string company)
        {
            Helper.ExecuteNonQuery("insert into People(Username,Name,Company) values (@u,@n,@c)",
                new[] { new SqlParameter("@u", username), new SqlParameter("@n", name), new SqlParameter("@c", company) });
        }

        public static void AddCompany(string id, string name)
        {
            Helper.ExecuteNonQuery("insert into Company(ID,Name) values (@id,@name)", new[] { new SqlParameter("@id", id), new SqlParameter("@name", name) });
        }

        /// <summary>
        /// Drops sub-second ticks: 12:00:00.7531234 becomes 12:00:00, so dates written with it
        /// compare equal when read back.
        /// </summary>
        public static DateTime Now => new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);

        public static M.AuditActionInfo Action(string name = null, int orderNo = 1)
        {
            var model = new M.AuditActionInfo { ActionId = Guid.NewGuid(), ActionName = name ?? NewName("action"), OrderNo = orderNo, AddEmpId = "admin", AddDate = Now };
            new AuditActionInfo().Add(Token, model);
            return model;
        }

        public static M.AuditFlowInfo Flow(string name = null)
        {
            var model = new M.AuditFlowInfo { FlowId = Guid.NewGuid(), FlowName = name ?? NewName("flow"), OrderNo = 1, AddEmpId = "admin", AddDate = Now };
            new AuditFlowInfo().Add(Token, model);
            return model;
        }

        public static M.AuditRoleInfo Role(string name = null)
        {
            var model = new M.AuditRoleInfo { RoleId = Guid.NewGuid(), RoleName = name ?? NewName("role"), AddEmpId = "admin", AddDate = Now };
            new AuditRoleInfo().Add(Token, model);
            return model;
        }

        public static M.AuditTypeInfo Type(string name = null, int uTypeId = 0)
        {
            var model = new M.AuditTypeInfo { TypeId = Guid.NewGuid(), UTypeId = uTypeId, TypeName = name ?? NewName("type"), AddEmpId = "admin", AddDate = Now, IsEnabled = 1 };
            new AuditTypeInfo().Add(Token, model);
            return model;
        }

        public static M.AuditStepInfo Step(Guid flowId, Guid actionId, Guid roleId, int orderNo, int isauto = 0)
        {
            var model = new M.AuditStepInfo { StepId = Guid.NewGuid(), FlowId = flowId, ActionId = actionId, RoleId = roleId, StepOrderNo = orderNo, AddEmpId = "admin", AddDate = Now, isauto = isauto };
            new AuditStepInfo().Add(Token, model);
            return model;
        }

        public static M.AuditFlowType FlowType(Guid typeId, Guid flowId, int year, string filter = null, int orderIndex = 1)
        {
            var model = new M.AuditFlowType { FlowTypeId = Guid.NewGuid(), TypeId = typeId, FlowId = flowId, YearInfo = year, AddDate = Now, AddEmpId = "admin", Filter = filter, OrderIndex = orderIndex };
            new AuditFlowType().Add(Token, model);
            return model;
        }

        /// <summary>
        /// The project names audit_proj, proj_id and audit_value as its own table, key and result
        /// column, which SetProjAuditResult and GetProjAuditState then use.
        /// </summary>
        public static M.AuditProj Proj(Guid stepId, Guid roleId, string companyId, int stepAgreeNo = 0, Guid typeId = default, Guid flowId = default)
        {
            var model = new M.AuditProj
            {
                ProjId = Guid.NewGuid(), ProjName = NewName("proj"), TypeId = typeId, FlowId = flowId, StepId = stepId, RoleId = roleId, StepAgreeNo = stepAgreeNo,
                CompanyId = companyId, TableName = "audit_proj", KeyName = "proj_id", AuditName = "audit_value", YearInfo = DateTime.Now.Year, AddEmpId = "admin", AddDate = Now
            };
            new AuditProj().Add(Token, model);
            return model;
        }

        /// <summary>
        /// StepId and RoleId are copied from the project, so the result applies to the project's
        /// current step.
        /// </summary>
        public static M.AuditProc Proc(M.AuditProj proj, string empId, int? result, DateTime time, int? stepNum = 1)
        {
            var model = new M.AuditProc { ProcId = Guid.NewGuid(), ProjId = proj.ProjId, StepId = proj.StepId, RoleId = proj.RoleId, StepNum = stepNum, StepEmpId = empId, StepResult = result, StepTime = time };
            new AuditProc().Add(Token, model);
            return model;
        }

        public static M.AuditEmpRole Member(Guid roleId, string empId, string companyId)
        {
            var model = new M.AuditEmpRole { EmpRoleId = Guid.NewGuid(), RoleId = roleId, EmpId = empId, RoleCompanyId = companyId, AddDate = Now, AddEmpId = "admin" };
            new AuditEmpRole().Add(Token, model);
            return model;
        }

        /// <summary>
        /// Records emp as chosen for the given project step within a company scope.
        /// </summary>
        public static M.EmpSelectrole Chosen(Guid projId, Guid stepId, string empId, string companyId)
        {
            var model = new M.EmpSelectrole { EmpSelectroleId = Guid.NewGuid(), ProjId = projId, StepId = stepId, EmpId = empId, RoleCompanyId = companyId, AddDate = Now, AddEmpId = "admin" };
            new EmpSelectrole().Add(Token, model);
            return model;
        }
    }
}
