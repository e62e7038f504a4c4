// Stand-in for Telerik's MVC extensions (Telerik.Web.Mvc), which are not served: only what this site calls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// The rows a grid action answers with.
    /// </summary>
    public class GridModel
    {
        public GridModel()
        {
        }

        public GridModel(IEnumerable data)
        {
            Data = data;
        }

        public IEnumerable Data { get; set; }
    }

    public class GridModel<T> : GridModel
    {
        public new IEnumerable<T> Data
        {
            get { return (IEnumerable<T>)base.Data; }
            set { base.Data = value; }
        }
    }

    /// <summary>
    /// Turns a view of a GridModel into the JSON that the grid pages read: { data: [...], total: n }.
    /// </summary>
    public class GridActionAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var view = filterContext.Result as ViewResultBase;
            var grid = view == null ? null : view.ViewData.Model as GridModel;
            if (grid != null)
            {
                var data = grid.Data.Cast<object>().ToList();
                filterContext.Result = new JsonResult { Data = new { data = data, total = data.Count } };
            }
        }
    }
}
