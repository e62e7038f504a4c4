/*
 * Tests the page and form-field controllers of the admin area against the shared database. NewPage
 * saves a page through ActionPagesController.Create, with one FormFild per given ID, and Grid
 * unwraps the GridModel that a grid action leaves in its view result. Pages pile up across tests,
 * so the assertions look only at the newest rows or at pages the test made itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Synoro.Areas.Admin.Controllers;
using Synoro.Models;
using Telerik.Web.Mvc;
using Xunit;

// The tests share one database, and Restore puts back a whole copy of it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Synoro.Tests
{
    public class AdminTests
    {
        static List<T> Grid<T>(ActionResult result)
        {
            // Any result other than a view holding a GridModel throws here, which fails the test.
            return ((GridModel)((ViewResult)result).Model).Data.Cast<T>().ToList();
        }

        internal static int NewPage(params int[] fieldIds)
        {
            var page = new ActionPage { Title = "Page" };
            // Each field gets an Order equal to its ID, so NewPage(1, 2, 5) stores fields 1, 2 and
            // 5 in that order.
            page.SetDataToXML(fieldIds.Select(id => new FormFild { ID = id, Order = id, Name = "F" + id }).ToList());
            new ActionPagesController().Create(page);
            return page.ID;
        }

        [Fact]
        public void ActionPagesListCreateEditDelete()
        {
            var controller = new ActionPagesController();
            var older = NewPage(1);
            var newer = NewPage();
            // The grid lists the newest page first, so newer must come before older in the first
            // two rows.
            Assert.Equal(new[] { newer, older }, Grid<ActionPage>(controller._AjaxIndex()).Take(2).Select(r => r.ID));

            // The posted page carries the stored XmlData, so the edit only renames the page and
            // field F1 must survive it.
            var posted = new ActionPage { ID = older, Title = "Renamed", XmlData = new Db().ActionPages.First(r => r.ID == older).XmlData };
            Assert.IsType<RedirectToRouteResult>(new ActionPagesController().Edit(older, posted));
            var edited = new Db().ActionPages.First(r => r.ID == older);
            Assert.Equal("Renamed", edited.Title);
            Assert.Equal("F1", edited.GetDataFromXML<FormFild>().Single().Name);

            // An invalid form comes back with its values, and nothing is saved.
            var empty = new ActionPage();
            // A controller that is called directly gets no model binding, so the invalid state is
            // added by hand.
            controller.ModelState.AddModelError("Title", "required");
            Assert.Same(empty, ((ViewResult)controller.Create(empty)).Model);
            Assert.Equal(0, empty.ID);

            Assert.DoesNotContain(Grid<ActionPage>(controller._AjaxDelete(newer)), r => r.ID == newer);
            Assert.Throws<System.InvalidOperationException>(() => controller._AjaxDelete(newer));

            // An edit that fails to save, here of a page deleted meanwhile, comes back with its values and the reason.
            var gone = new ActionPage { ID = newer, Title = "Gone" };
            var failed = (ViewResult)new ActionPagesController().Edit(newer, gone);
            Assert.Same(gone, failed.Model);
            Assert.False(failed.ViewData.ModelState.IsValid);
        }

        [Fact]
        public void FormFildsListInsertSaveDelete()
        {
            var controller = new ListItemController();
            // Page ID -1 matches no page, and the grid is expected to come back empty instead of
            // failing.
            Assert.Empty(Grid<FormFild>(controller._FormFild_AjaxIndex(-1)));

            // A new field's ID and Order are the largest plus one, and 1 on an empty list.
            var added = new FormFild { Name = "New" };
            controller._FormFild_AjaxInsert(added, NewPage(1, 2, 5));
            // Fields 1, 2 and 5 give a largest value of 5, so the new field gets ID 6 and Order 6.
            Assert.Equal(new[] { 6, 6 }, new[] { added.ID, added.Order });
            var first = new FormFild { Name = "First" };
            controller._FormFild_AjaxInsert(first, NewPage());
            Assert.Equal(new[] { 1, 1 }, new[] { first.ID, first.Order });

            var page = NewPage(1, 2, 3);
            // Saving field 3 with Order 0 moves it ahead of fields 1 and 2, whose orders are 1 and
            // 2, giving 3, 1, 2 under the new name.
            var saved = Grid<FormFild>(controller._FormFild_AjaxSave(new FormFild { Name = "Moved", Order = 0 }, page, 3));
            Assert.Equal(new[] { 3, 1, 2 }, saved.Select(r => r.ID));
            Assert.Equal("Moved", saved[0].Name);

            // ID 9 is not on the page, so deleting it leaves the list as it was.
            Assert.Equal(new[] { 3, 1, 2 }, Grid<FormFild>(controller._FormFild_AjaxDelete(9, page)).Select(r => r.ID));
            Assert.Equal(new[] { 3, 2 }, Grid<FormFild>(controller._FormFild_AjaxDelete(1, page)).Select(r => r.ID));
            Assert.Equal(new[] { 3, 2 }, Grid<FormFild>(new ListItemController()._FormFild_AjaxIndex(page)).Select(r => r.ID));
        }
    }
}
