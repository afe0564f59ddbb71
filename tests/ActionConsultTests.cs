/*
 * Exercises the action and consultation data-access classes against the shared database that Db
 * prepares on first read of Db.Token. Each test makes its own rows with fresh GUIDs or
 * random-suffixed names and filters by those keys, so tests can share one database without
 * counting each other's rows. The private Consult helper inserts a consultation with new flow,
 * step and role ids, so several tests can attach consultations to the same project or employee.
 * Timestamps come from Db.Now, so dates read back compare equal to the ones written.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TortaVia.NetTrmp.Audit.SQLServerDAL;
using TortaVia.NetTrmp.Common.Enums;
using TortaVia.NetTrmp.Common.Model;
using Xunit;
using M = TortaVia.NetTrmp.Audit.Model;

namespace Audit.Tests
{
    public class ActionConsultTests
    {
        [Fact]
        public void Actions_AddUpdateGetModelAndLists()
        {
            var dal = new AuditActionInfo();
            var action = Db.Action();
            // Exists is checked for an inserted id and for an unknown Guid, so it must answer
            // false rather than throw on a missing row.
            Assert.True(dal.Exists(Db.Token, action.ActionId));
            Assert.False(dal.Exists(Db.Token, Guid.NewGuid()));
            action.ActionRemark = "remark";
            action.IsSystem = true;
            action.ModifyDate = Db.Now;
            Assert.True(dal.Update(Db.Token, action));

            var model = dal.GetModel(Db.Token, action.ActionId);
            // The tuple shows that Update wrote the remark, flag and modify date but left the name
            // and add date as they were inserted.
            Assert.Equal((action.ActionName, "remark", true, action.AddDate, action.ModifyDate), (model.ActionName, model.ActionRemark, model.IsSystem, model.AddDate, model.ModifyDate));
            Assert.Null(dal.GetModel(Db.Token, Guid.NewGuid()));
            Assert.Equal(action.ActionName, dal.GetActionName(Db.Token, action.ActionId));
            // An unknown id yields an empty string, not null.
            Assert.Equal("", dal.GetActionName(Db.Token, Guid.NewGuid()));
            string where = "action_remark='remark' and action_id='" + action.ActionId + "'";
            Assert.Single(dal.GetList(Db.Token, where).Rows);
            // This overload also takes a top count (5) and an order field; the where clause still
            // narrows the result to one row.
            Assert.Single(dal.GetList(Db.Token, 5, where, "action_name").Rows);
        }

        [Fact]
        public void Paging_RowsOfPageTwo_RecordCount_DefaultSort()
        {
            string prefix = Db.NewName("p");
            // Names are inserted out of order, so the order asserted below can only come from
            // sorting.
            foreach (var n in new[] { "e", "b", "d", "a", "c" }) Db.Action(prefix + n);
            var page = new PageInfo { PageIndex = 2, PageSize = 2 };

            // No sort field is given, so the test expects GetList to write action_name ascending
            // back onto the page and to set RecordCount to the total match count, not the page
            // size.
            var dt = new AuditActionInfo().GetList(Db.Token, "action_name like '" + prefix + "%'", page);
            Assert.Equal(5, page.RecordCount);
            // Sorted a..e, page 2 of size 2 skips a and b and returns c and d.
            Assert.Equal(new[] { prefix + "c", prefix + "d" }, Db.Column(dt, "action_name"));
            Assert.Equal(("action_name", SortType.ASC), (page.SortField1, page.SortType1));

            // Sorting descending, page 1 of size 2 returns e then d.
            page = new PageInfo { PageIndex = 1, PageSize = 2, SortField1 = "action_name", SortType1 = SortType.Descending };
            Assert.Equal(new[] { prefix + "e", prefix + "d" }, Db.Column(new AuditActionInfo().GetList(Db.Token, "action_name like '" + prefix + "%'", page), "action_name"));

            string emp = Db.NewName("e");
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1");
            Consult(proj.ProjId, emp);
            Consult(proj.ProjId, emp);
            // Two consultations exist for this employee, so page 2 of size 1 holds one row while
            // RecordCount reports both.
            page = new PageInfo { PageIndex = 2, PageSize = 1 };
            Assert.Single(new AuditConsult().GetConsultJoinList(Db.Token, emp, null, DateTime.MinValue, DateTime.MinValue, null, page).Rows);
            Assert.Equal(2, page.RecordCount);
        }

        [Fact]
        public void Actions_SoftDeleteKeepsTheRowWithWhoAndWhen()
        {
            var dal = new AuditActionInfo();
            var one = Db.Action();
            var two = Db.Action();
            // Delete only marks the row: GetModel still finds it, with DelSign 1, the deleting
            // employee and a modify date within the last five minutes.
            Assert.True(dal.Delete(Db.Token, one.ActionId, "boss"));
            var model = dal.GetModel(Db.Token, one.ActionId);
            Assert.Equal((1, "boss"), (model.DelSign, model.ModifyEmpId));
            Assert.True(model.ModifyDate > DateTime.Now.AddMinutes(-5));

            // The list is comma-separated quoted ids; with the bare x entry beside a valid id the
            // call still returns true and marks the valid one.
            Assert.True(dal.DeleteList(Db.Token, "x,'" + two.ActionId + "'", "boss"));
            Assert.Equal(1, dal.GetModel(Db.Token, two.ActionId).DelSign);
            // A list with no valid id returns false, as does Delete on an unknown id.
            Assert.False(dal.DeleteList(Db.Token, "x, y", "boss"));
            Assert.False(dal.Delete(Db.Token, Guid.NewGuid(), "boss"));
        }

        [Fact]
        public void Actions_MaxOrderNo()
        {
            // OrderNo lands between 900000 and 900999; the assertion holds only while no other row
            // in the table has a larger OrderNo.
            var top = Db.Action(orderNo: 900000 + new Random().Next(1000));
            Assert.Equal(top.OrderNo, new AuditActionInfo().GetMaxOrderNo(Db.Token));
        }

        private static M.AuditConsult Consult(Guid projId, string empId, string note = null, int stepNum = 1)
        {
            // ConsultEmpId is always "asker", which the six-key Exists lookup in
            // ConsultationByUniqueKeys depends on.
            var model = new M.AuditConsult { ConsultId = Guid.NewGuid(), ProjId = projId, FlowId = Guid.NewGuid(), StepId = Guid.NewGuid(), RoleId = Guid.NewGuid(), StepNum = stepNum, ConsultEmpId = "asker", EmpId = empId, ConsultNote = note, AddDate = Db.Now };
            new AuditConsult().Add(Db.Token, model);
            return model;
        }

        [Fact]
        public void Consultations_AddUpdateListsAndDeletes()
        {
            var dal = new AuditConsult();
            var proj = Guid.NewGuid();
            var c = Consult(proj, "e1");
            Assert.True(dal.Exists(Db.Token, c.ConsultId));
            c.ConsultNote = "agreed";
            // StepNum is cleared to check that the nullable column round-trips as null.
            c.StepNum = null;
            c.ModifyDate = Db.Now;
            Assert.True(dal.Update(Db.Token, c));
            var model = dal.GetModel(Db.Token, c.ConsultId);
            Assert.Equal(("agreed", (int?)null, c.ModifyDate, c.ProjId), (model.ConsultNote, model.StepNum, model.ModifyDate, model.ProjId));

            // The third consultation belongs to another project, so the proj_id filter below
            // matches three rows: c and the first two.
            var others = new[] { Consult(proj, "e2"), Consult(proj, "e3"), Consult(Guid.NewGuid(), "e4") };
            string where = "proj_id='" + proj + "'";
            Assert.Equal(3, dal.GetList(Db.Token, where).Rows.Count);
            Assert.Equal(2, dal.GetList(Db.Token, 2, where, "emp_id").Rows.Count);
            // Only PageSize is set; the page returns 2 rows while RecordCount still counts all 3
            // matches.
            var page = new PageInfo { PageSize = 2 };
            Assert.Equal(2, dal.GetList(Db.Token, where, page).Rows.Count);
            Assert.Equal(3, page.RecordCount);

            // Unlike actions, deleting a consultation removes the row, so GetModel returns null
            // afterwards.
            Assert.True(dal.Delete(Db.Token, c.ConsultId));
            Assert.Null(dal.GetModel(Db.Token, c.ConsultId));
            Assert.True(dal.DeleteByProjID(Db.Token, proj));
            Assert.Empty(dal.GetList(Db.Token, where).Rows);
            Assert.True(dal.DeleteList(Db.Token, "'" + others[2].ConsultId + "'"));
            Assert.False(dal.Exists(Db.Token, others[2].ConsultId));
        }

        [Fact]
        public void ConsultationByUniqueKeys()
        {
            var c = Consult(Guid.NewGuid(), "e1", stepNum: 2);
            var dal = new AuditConsult();
            // The six-key Exists returns the matching consultation's id; changing only the step
            // number to 3 makes it return Guid.Empty.
            Assert.Equal(c.ConsultId, dal.Exists(Db.Token, c.ProjId, c.FlowId, c.RoleId, c.StepId, 2, "asker"));
            Assert.Equal(Guid.Empty, dal.Exists(Db.Token, c.ProjId, c.FlowId, c.RoleId, c.StepId, 3, "asker"));
        }

        [Fact]
        public void ConsultationsWithTheirProjects()
        {
            var type = Guid.NewGuid();
            var proj = Db.Proj(Guid.NewGuid(), Guid.NewGuid(), "c1", typeId: type);
            string emp = Db.NewName("e");
            var first = Consult(proj.ProjId, emp);
            var second = Consult(proj.ProjId, emp);
            // The later modify date on the second consultation is what places it first in the join
            // list.
            second.ModifyDate = Db.Now.AddMinutes(1);
            new AuditConsult().Update(Db.Token, second);
            var dal = new AuditConsult();

            var page = new PageInfo { PageSize = 10 };
            // With no sort given, the test expects the join list to sort by modify_date descending
            // and to write that back onto the page.
            var dt = dal.GetConsultJoinProjList(Db.Token, "a.emp_id='" + emp + "'", null, null, page);
            Assert.Equal(new[] { second.ConsultId.ToString(), first.ConsultId.ToString() }, Db.Column(dt, "consult_id"));
            Assert.Equal(proj.ProjName, dt.Rows[0]["proj_name"].ToString());
            Assert.Equal(("modify_date", SortType.Descending), (page.SortField1, page.SortType1));

            // NewName gives "proj" plus ten hex characters, so Substring(3, 6) takes "j" and the
            // next five characters, a fragment only this project's name contains.
            string text = proj.ProjName.Substring(3, 6);
            // Type, a date window from yesterday to two days ahead, and the name fragment together
            // still match both consultations.
            Assert.Equal(2, dal.GetConsultJoinList(Db.Token, emp, type.ToString(), DateTime.Today.AddDays(-1), DateTime.Today.AddDays(2), text, null).Rows.Count);
            page = new PageInfo { PageSize = 1, SortField1 = "consult_id" };
            Assert.Single(dal.GetConsultJoinList(Db.Token, emp, null, DateTime.MinValue, DateTime.MinValue, null, page).Rows);
            Assert.Equal(2, page.RecordCount);
            Assert.Empty(dal.GetConsultJoinList(Db.Token, emp, Guid.NewGuid().ToString(), DateTime.MinValue, DateTime.MinValue, null, null).Rows);
            // DateTime.MinValue in a date argument leaves that side unbounded; a start date two
            // days ahead excludes today's rows.
            Assert.Empty(dal.GetConsultJoinList(Db.Token, emp, null, DateTime.Today.AddDays(2), DateTime.MinValue, null, null).Rows);
            var culture = CultureInfo.CurrentCulture;
            // Under a day-first culture the call must still return both rows; the finally block
            // restores the previous culture so later tests are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try { Assert.Equal(2, dal.GetConsultJoinList(Db.Token, emp, null, new DateTime(2020, 1, 20), new DateTime(2100, 1, 20), null, null).Rows.Count); }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }
}
