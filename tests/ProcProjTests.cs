/*
 * Checks AuditProc, which stores approval records against a project, and AuditProj, which stores
 * the projects. It also covers the queries that join them: history, step counts, cancellation, who
 * acts next and who acted last. Records are given step results and times spaced minutes or hours
 * apart, and the assertions on order and selection depend on those values. In these tests the
 * records called passed carry result 1, the rejected ones carry 3, and cancelling writes -2.
 */
using System;
using System.Data;
using System.Linq;
using TortaVia.NetTrmp.Audit.Model.Constants;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Model;
using Xunit;
using M = TortaVia.NetTrmp.Audit.Model;

namespace Audit.Tests
{
    public class ProcProjTests
    {
        [Fact]
        public void ApprovalRecords_AddUpdateListsAndDeletes()
        {
            var dal = new AuditProc();
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            var first = Db.Proc(proj, "e1", null, Db.Now.AddHours(-2));
            var second = Db.Proc(proj, "e2", 1, Db.Now.AddHours(-1));
            var third = Db.Proc(proj, "e3", 1, Db.Now);
            Assert.True(dal.Exists(Db.Token, first.ProcId));
            first.StepResult = 3;
            first.StepNote = "no";
            Assert.True(dal.Update(Db.Token, first));
            var model = dal.GetModel(Db.Token, first.ProcId);
            // Result and note read back as updated, the step time is unchanged, and StepNum reads
            // 1.
            Assert.Equal(((int?)3, "no", first.StepTime, (int?)1), (model.StepResult, model.StepNote, model.StepTime, model.StepNum));

            string where = "proj_id='" + proj.ProjId + "'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            // Top 1 ordered by step_time returns the earliest record, e1.
            Assert.Equal(new[] { "e1" }, Db.Column(dal.GetList(Db.Token, 1, where, "step_time"), "step_emp_id"));
            var page = new PageInfo { PageSize = 2 };
            // With no sort field, the paged list runs newest step_time first: e3 then e2 on page
            // 1. RecordCount still reports all 3.
            Assert.Equal(new[] { "e3", "e2" }, Db.Column(dal.GetList(Db.Token, where, page), "step_emp_id"));
            Assert.Equal(3, page.RecordCount);

            // Unlike projects, approval records are removed outright, so the list is empty
            // afterwards.
            Assert.True(dal.Delete(Db.Token, first.ProcId));
            Assert.True(dal.DeleteList(Db.Token, "'" + second.ProcId + "','" + third.ProcId + "'"));
            Assert.Empty(dal.GetList(Db.Token, where).Rows);
        }

        [Fact]
        public void StepCount_OfDecidedRecords()
        {
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            var dal = new AuditProc();
            // A project with no records gives 0.
            Assert.Equal(0, dal.GetMaxStepNum(Db.Token, proj.ProjId, proj.StepId));
            Db.Proc(proj, "e1", 1, Db.Now, 2);
            Db.Proc(proj, "e2", null, Db.Now, 5);
            // The record with no result is ignored even though its step number 5 is higher, so the
            // maximum is 2.
            Assert.Equal(2, dal.GetMaxStepNum(Db.Token, proj.ProjId, proj.StepId));
        }

        [Fact]
        public void ApprovalHistory()
        {
            var dal = new AuditProc();
            string emp = Db.NewName("e");
            var type = Guid.NewGuid();
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1", typeId: type);
            var old = Db.Proc(proj, emp, 1, new DateTime(2001, 5, 1));
            var passed = Db.Proc(proj, emp, 1, Db.Now.AddMinutes(-1));
            var rejected = Db.Proc(proj, emp, 3, Db.Now);

            // An empty employee id returns null rather than an empty table.
            Assert.Null(dal.GetAuditHistory(Db.Token, "", "1=1", null));
            var page = new PageInfo { PageSize = 2 };
            // Paged by two and newest first, the rows are rejected then passed. RecordCount counts
            // all three, and each row carries the project name.
            var dt = dal.GetAuditHistory(Db.Token, emp, "step_emp_id='" + emp + "'", page);
            Assert.Equal(new[] { rejected.ProcId.ToString(), passed.ProcId.ToString() }, Db.Column(dt, "proc_id"));
            Assert.Equal((3, proj.ProjName), (page.RecordCount, dt.Rows[0]["proj_name"].ToString()));

            page = new PageInfo { PageSize = 10, SortField1 = "step_time" };
            // This overload filters by start and end time, type id as a string, part of the
            // project name and a result of 1. That drops the rejected record, and sorting on
            // step_time puts the 2001 record first.
            dt = dal.GetAuditHistory(Db.Token, emp, new DateTime(2001, 1, 1), DateTime.Now.AddDays(1), type.ToString(), proj.ProjName.Substring(2, 5), 1, page);
            Assert.Equal(new[] { old.ProcId.ToString(), passed.ProcId.ToString() }, Db.Column(dt, "proc_id"));
            Assert.Equal(2, page.RecordCount);
            // An end of DateTime.MinValue sets no upper limit, and null type, name and page are
            // accepted. Only the rejected record, from today with result 3, is returned.
            Assert.Single(dal.GetAuditHistory(Db.Token, emp, DateTime.Today, DateTime.MinValue, null, null, 3, null).Rows);

            page = new PageInfo { PageSize = 10 };
            // The year overload with StepResult.Passed keeps this year's passed record and drops
            // both the 2001 record and the rejected one.
            dt = dal.GetAuditHistory(Db.Token, StepResult.Passed, emp, DateTime.Now.Year, page);
            Assert.Equal(new[] { passed.ProcId.ToString() }, Db.Column(dt, "proc_id"));
            Assert.Equal(2001, dal.GetMinYear(Db.Token, emp));
            // An employee with no records gets the current year.
            Assert.Equal(DateTime.Now.Year, dal.GetMinYear(Db.Token, "nobody"));
        }

        [Fact]
        public void CancelASubmission()
        {
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            Db.Proc(proj, "e1", 1, Db.Now);
            var dal = new AuditProc();
            // Cancelling adds a record with step_result -2, the given employee and no step id,
            // alongside the existing result 1 record.
            Assert.True(dal.AddProcForCancel(Db.Token, proj.ProjId, "submitter"));
            var dt = dal.GetAuditResult(Db.Token, proj.ProjId);
            Assert.Equal(new[] { "1", "-2" }.OrderBy(s => s), Db.Column(dt, "step_result").OrderBy(s => s));
            Assert.Contains(dt.Rows.Cast<DataRow>(), r => r["step_emp_id"].ToString() == "submitter" && r["step_id"] == DBNull.Value);
        }

        [Fact]
        public void Projects_AddUpdateListsModelNameAndSoftDeletes()
        {
            var dal = new AuditProj();
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            var other = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            Assert.True(dal.Exists(Db.Token, proj.ProjId));
            proj.StepNum = 4;
            proj.AuditValue = 1;
            proj.UrlPreview = "/p";
            Assert.True(dal.Update(Db.Token, proj));
            // The false argument leaves out soft-deleted projects, as the checks after Delete
            // show.
            var model = dal.GetModel(Db.Token, proj.ProjId, false);
            Assert.Equal((4, 1, "/p", proj.ProjName, "c1"), (model.StepNum, model.AuditValue, model.UrlPreview, model.ProjName, model.CompanyId));
            Assert.Equal(proj.ProjName, dal.GetProjName(Db.Token, proj.ProjId));
            // An unknown id gives an empty name.
            Assert.Equal("", dal.GetProjName(Db.Token, Guid.NewGuid()));

            string where = "proj_id in ('" + proj.ProjId + "','" + other.ProjId + "')";
            Assert.Equal(2, dal.GetList(Db.Token, where).Rows.Count);
            Assert.Single(dal.GetList(Db.Token, 1, where, "proj_name").Rows);
            var page = new PageInfo { PageSize = 1, PageIndex = 2 };
            // Page 2 of size 1 returns the greater of the two names, so the paged list runs in
            // ascending proj_name order.
            Assert.Equal(new[] { new[] { proj.ProjName, other.ProjName }.Max() }, Db.Column(dal.GetList(Db.Token, where, page), "proj_name"));

            Assert.True(dal.Delete(Db.Token, proj.ProjId));
            // Delete is soft. The project is hidden when the flag is false and returned with
            // DelSign 1 when it is true.
            Assert.Null(dal.GetModel(Db.Token, proj.ProjId, false));
            Assert.Equal(1, dal.GetModel(Db.Token, proj.ProjId, true).DelSign);
            // The entry x is skipped and the quoted id is deleted. A list with no valid entry
            // returns false.
            Assert.True(dal.DeleteList(Db.Token, "x,'" + other.ProjId + "'"));
            Assert.False(dal.DeleteList(Db.Token, "x"));
            Assert.Equal(new[] { "1", "1" }, Db.Column(dal.GetList(Db.Token, where), "del_sign"));
        }

        [Fact]
        public void WhoActsNextAndWhoActed()
        {
            var dal = new AuditProj();
            var role = Guid.NewGuid();
            // The c10 member shares the role but not the company. It must stay out even though its
            // company id starts with c1.
            Db.Member(role, "inScope", "c1");
            Db.Member(role, "outOfScope", "c10");
            var byRole = Db.Proj(Guid.NewGuid(), role, "c1:3");
            var byChoice = Db.Proj(Guid.NewGuid(), Guid.Empty, "c2");
            Db.Chosen(byChoice.ProjId, byChoice.StepId, "chosen", "c2");
            Db.Chosen(byChoice.ProjId, Guid.NewGuid(), "otherStep", "c2");
            // Of the three chosen rows, only the first matches both the project's step and its
            // company c2.
            Db.Chosen(byChoice.ProjId, byChoice.StepId, "otherCompany", "z");
            Db.Proj(byChoice.StepId, Guid.Empty, "z:1");

            // byRole is answered from role membership within its company. byChoice has an empty
            // role id and is answered from the people chosen for its step and company. The list
            // form and the table form agree.
            Assert.Equal(new[] { "inScope" }, dal.GetNextAuditPeopleList(Db.Token, byRole.ProjId));
            Assert.Equal(new[] { "chosen" }, dal.GetNextAuditPeopleList(Db.Token, byChoice.ProjId));
            Assert.Equal(new[] { "inScope" }, Db.Column(dal.GetNowPeople(Db.Token, byRole), "emp_id"));
            Assert.Equal(new[] { "chosen" }, Db.Column(dal.GetNowPeople(Db.Token, byChoice), "emp_id"));

            Db.Proc(byRole, "first", 1, Db.Now.AddMinutes(-3));
            // After one passing record, the previous people are that record's employee.
            Assert.Equal(new[] { "first" }, dal.GetPrevAuditPeopleList(Db.Token, byRole.ProjId));
            Db.Proc(byRole, "refuser", 3, Db.Now.AddMinutes(-2));
            Db.Proc(byRole, "after1", 1, Db.Now.AddMinutes(-1));
            Db.Proc(byRole, "after2", 1, Db.Now);
            // A result 3 record resets the list: only people who passed after it count. Their
            // order is not fixed, so the result is sorted.
            Assert.Equal(new[] { "after1", "after2" }, dal.GetPrevAuditPeopleList(Db.Token, byRole.ProjId).OrderBy(s => s));
        }

        [Fact]
        public void ProjectsToConsult()
        {
            string emp = Db.NewName("e");
            var waiting = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1", flowId: Guid.NewGuid());
            var answered = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1", flowId: Guid.NewGuid());
            // Each project gets a consult record for the same employee. One record has an empty
            // note and the other has an answer.
            foreach (var (p, note) in new[] { (waiting, ""), (answered, "ok") })
            {
                new AuditConsult().Add(Db.Token, new M.AuditConsult { ConsultId = Guid.NewGuid(), ProjId = p.ProjId, FlowId = p.FlowId, StepId = p.StepId, RoleId = p.RoleId, EmpId = emp, ConsultEmpId = "asker", ConsultNote = note, AddDate = Db.Now });
            }
            // Only the project whose consult note is still empty is listed.
            Assert.Equal(new[] { waiting.ProjName }, Db.Column(new AuditProj().GetProjsToConsult(Db.Token, emp), "proj_name"));
        }

        [Fact]
        public void ApprovalViewOfAProject()
        {
            var flow = Db.Flow();
            var role = Guid.NewGuid();
            var s1 = Db.Step(flow.FlowId, Guid.NewGuid(), role, 1);
            var s2 = Db.Step(flow.FlowId, Guid.NewGuid(), role, 2);
            var s3 = Db.Step(flow.FlowId, Guid.NewGuid(), role, 3);
            var proj = Db.Proj(s1.StepId, role, "c1", flowId: flow.FlowId);
            var proc = Db.Proc(proj, "e1", 1, Db.Now);

            // Although s2 is passed, the view holds every step of the flow in step order. The
            // project's record for s1 is on the first row.
            var dt = new AuditProj().GetAuditViewOfProj(Db.Token, proj.ProjId, flow.FlowId, s2.StepId);
            Assert.Equal(new[] { s1.StepId, s2.StepId, s3.StepId }.Select(g => g.ToString()), Db.Column(dt, "step_id"));
            Assert.Equal("e1", dt.Rows[0]["step_emp_id"].ToString());
        }
    }
}
