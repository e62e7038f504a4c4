using System.Collections.Generic;
using System.Linq;
using Synoro.Infrastructure;
using Synoro.Models;
using Xunit;

namespace Synoro.Tests
{
    public class PageTests
    {
        [Fact]
        public void FieldListAndBackupRoundTrip()
        {
            int id;
            using (var db = new Db())
            {
                var page = new ActionPage { Title = "Contact" };
                page.SetDataToXML(new List<FormFild> { new FormFild { ID = 1, Order = 1, Name = "Email" } });
                db.ActionPages.Add(page);
                db.SaveChanges();
                id = page.ID;
            }
            DbBackup.Backup();
            using (var db = new Db())
            {
                Assert.Equal("Email", db.AbstractPages.First(r => r.ID == id).GetDataFromXML<FormFild>().Single().Name);
                db.ActionPages.First(r => r.ID == id).Title = "Changed";
                db.SaveChanges();
            }
            DbBackup.Restore();
            using (var db = new Db())
                Assert.Equal("Contact", db.ActionPages.First(r => r.ID == id).Title);
        }
    }
}
