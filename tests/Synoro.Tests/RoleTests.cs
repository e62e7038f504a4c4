/*
 * Checks SURoleProvider against a Users table that holds only bob as Editor, and later an added
 * admin row.
 */
using Synoro.Infrastructure.Providers;
using Synoro.Models;
using Xunit;

namespace Synoro.Tests
{
    public class RoleTests
    {
        [Fact]
        public void RolesComeFromTheStoredUsers()
        {
            using (var db = new Db())
            {
                db.Users.RemoveRange(db.Users);
                db.Users.Add(new User { UserName = "bob", Role = "Editor" });
                db.SaveChanges();
            }
            var roles = new SURoleProvider();
            // ADMIN has no stored row yet still gets Admin, so that name is expected to match
            // regardless of case.
            Assert.Equal(new[] { "Admin" }, roles.GetRolesForUser("ADMIN"));
            Assert.Equal(new[] { "Editor" }, roles.GetRolesForUser("bob"));

            // Afterwards bob is expected in Admin and nobody is left in Editor, while names that
            // have no row, such as nobody, gain nothing.
            roles.AddUsersToRoles(new[] { "admin", "bob", "nobody" }, new[] { "Editor", "Admin" });
            using (var db = new Db())
            {
                db.Users.Add(new User { UserName = "admin", Role = "Admin" });
                db.SaveChanges();
            }
            Assert.Equal(new[] { "Admin" }, roles.GetRolesForUser("admin"));
            Assert.Equal(new[] { "bob", "admin" }, roles.GetUsersInRole("Admin"));
            Assert.Equal(new[] { "bob" }, roles.FindUsersInRole("Admin", "bob"));
            // Matching is on the whole name, so the partial "bo" finds no one.
            Assert.Empty(roles.FindUsersInRole("Admin", "bo"));
            Assert.Equal(new[] { "Admin" }, roles.GetAllRoles());
            Assert.True(roles.RoleExists("Admin"));
            Assert.False(roles.RoleExists("Editor"));
            Assert.True(roles.IsUserInRole("bob", "Admin"));
            // Role names compare with case, unlike the user name ADMIN above.
            Assert.False(roles.IsUserInRole("bob", "admin"));
        }
    }
}
