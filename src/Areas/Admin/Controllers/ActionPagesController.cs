/*
 * Admin-only create, list, edit and delete pages for ActionPage records stored through the shared
 * _db context. Index renders a view whose Telerik grid loads rows by calling _AjaxIndex and
 * removes rows by posting to _AjaxDelete, which returns the refreshed list. Create and Edit each
 * pair a GET that shows the form with a POST that saves and then redirects back to Index.
 */
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using Synoro.Models;
using Telerik.Web.Mvc;

namespace Synoro.Areas.Admin.Controllers
{
    [Authorize(Roles = "Admin")]    
    public class ActionPagesController : BaseAdminController
    {
        public ActionResult Index()
        {
            return View();
        }
                [GridAction]
        public ActionResult _AjaxIndex()
        {
            // Rows come back with the highest ID first, so a record added later (ID 12) is listed
            // above an earlier one (ID 11).
            return View( new GridModel<ActionPage>() {   Data = _db.ActionPages.OrderByDescending(r => r.ID).ToList() });
        }

    [AcceptVerbs("POST"), GridAction]
        public ActionResult _AjaxDelete(int id)
        {
            // First throws if no ActionPage has this id, so nothing is removed or saved.
            _db.ActionPages.Remove(_db.ActionPages.First(r => r.ID == id));
            _db.SaveChanges();
            return View(new GridModel<ActionPage>      {        Data = _db.ActionPages.ToList()     });
        }  

        public ActionResult Create()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Create(ActionPage obj)
        {
            // When validation fails, the form is shown again with the posted values and their
            // errors.
            if (ModelState.IsValid)
            {
               _db.ActionPages.Add(obj);
               _db.SaveChanges(); 
                return RedirectToAction("Index");
            }

            return View(obj);
        }

        public ActionResult Edit(int ID)
        {
            // First throws when no ActionPage has this ID.
            return View(_db.ActionPages.First(r => r.ID == ID));
        }

        [HttpPost]
        public ActionResult Edit(int ID, ActionPage obj)
        {
            try
            {
                // Marking the whole entity Modified updates every column from the posted object,
                // and the row is matched by obj's own key, not by the ID parameter.
                _db.Entry(obj).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                _db.SaveChanges();
                return RedirectToAction("Index");
            }
            catch (System.Exception e)
            {
                // The form comes back with what was posted and the reason the save failed.
                ModelState.AddModelError("", e.Message);
                return View(obj);
            }
        }  
    }
}
