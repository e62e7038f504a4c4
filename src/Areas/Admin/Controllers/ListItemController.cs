/*
 * Admin grid actions that read and edit a list of FormFild rows stored as XML on an AbstractPage
 * chosen by ParentID. Each action loads the page, turns its XML into a list, changes that list,
 * writes it back to the page, saves, and returns the list sorted by Order. Insert, save and delete
 * all follow this same sequence on a fresh copy of the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Synoro.Models;
using Telerik.Web.Mvc;

namespace Synoro.Areas.Admin.Controllers
{
    [Authorize(Roles = "Admin")]
    public class ListItemController : BaseAdminController
    {
        public ActionResult FormFildGrid(int ID)
        {
            return View(ID);

        }

        [GridAction]
        public ActionResult _FormFild_AjaxIndex(int ParentID)
        {
            // Starts empty so that an unknown ParentID gives an empty grid rather than a null
            // list.
            List<FormFild> Grid = new List<FormFild>();
            var ap = _db.AbstractPages.FirstOrDefault(r => r.ID == ParentID);
            if (ap != null)
                Grid = ap.GetDataFromXML<FormFild>();
            return View(new GridModel(Grid.OrderBy(r => r.Order).ToList()));
        }

        [GridAction]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult _FormFild_AjaxInsert(FormFild XMLGrid, int ParentID)
        {
            List<FormFild> Grid = new List<FormFild>();
            var ap = _db.AbstractPages.FirstOrDefault(r => r.ID == ParentID);
            if (ap != null)
                Grid = ap.GetDataFromXML<FormFild>();
            if (Grid.Count != 0)
            {
                // New rows take the highest existing ID and Order plus one, so with IDs 1, 2 and 5
                // the new row gets ID 6 and sorts last.
                XMLGrid.ID = Grid.Max(r => r.ID) + 1;
                XMLGrid.Order = Grid.Max(r => r.Order) + 1;
            }
            else
            {
                XMLGrid.ID = 1;
                XMLGrid.Order = 1;
            }
            Grid.Add(XMLGrid);
            ap.SetDataToXML<FormFild>(Grid);
            // Marking the page Modified makes SaveChanges write the entity back, including the
            // rewritten XML.
            _db.Entry(ap).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            _db.SaveChanges();
            return View(new GridModel(Grid.OrderBy(r => r.Order).ToList()));
        }

        [AcceptVerbs(HttpVerbs.Post)]
        [GridAction]
        public ActionResult _FormFild_AjaxSave(FormFild XMLGrid, int ParentID, int ID)
        {
            List<FormFild> Grid = new List<FormFild>();
            var ap = _db.AbstractPages.FirstOrDefault(r => r.ID == ParentID);
            if (ap != null)
                Grid = ap.GetDataFromXML<FormFild>();
            // An edit removes the row with the same ID and adds the posted row under that ID. Its
            // place in the list changes, but the response is still sorted by Order.
            Grid.RemoveAll(r => r.ID == ID);
            XMLGrid.ID = ID;
            Grid.Add(XMLGrid);
            ap.SetDataToXML<FormFild>(Grid);
            _db.Entry(ap).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            _db.SaveChanges();
            return View(new GridModel(Grid.OrderBy(r => r.Order).ToList()));
        }

        [GridAction]
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult _FormFild_AjaxDelete(int ID, int ParentID)
        {
            List<FormFild> Grid = new List<FormFild>();
            var ap = _db.AbstractPages.FirstOrDefault(r => r.ID == ParentID);
            if (ap != null)
                Grid = ap.GetDataFromXML<FormFild>();
            // If no row has this ID, nothing is removed, and the list is saved back unchanged.
            Grid.RemoveAll(r => r.ID == ID);
            ap.SetDataToXML<FormFild>(Grid);
            _db.Entry(ap).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            _db.SaveChanges();
            return View(new GridModel(Grid.OrderBy(r => r.Order).ToList()));
        }

    }
}
