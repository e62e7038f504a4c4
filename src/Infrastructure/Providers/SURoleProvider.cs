/*
 * Serves ASP.NET role membership from the Users table of Db, where each user row carries a single
 * Role string and there is no separate role table. Each method that reads or writes opens its own
 * Db context and disposes it before returning, so calls share no state. Role lists and role
 * existence are derived from the distinct Role values that users currently hold.
 */
using System.Linq;
using System.Web.Security;
using Synoro.Models;

namespace Synoro.Infrastructure.Providers
{
    public class SURoleProvider : RoleProvider
    {
        public override void AddUsersToRoles(string[] UserNames, string[] roleNames)
        {
            using(var context = new Db())
            {
                foreach(var userName in UserNames)
                {
                    // Every row with this user name is updated, so if several rows share the name
                    // they all change.
                    foreach(var user in context.Users.Where(r => r.UserName == userName))
                    {
                        // Role holds one value, so each pass overwrites it: with roleNames
                        // {"A","B"} the user ends up with "B". An empty roleNames array leaves the
                        // user untouched.
                        foreach(var roleName in roleNames)
                        {
                            user.Role = roleName;
                        }

                    }
                }

                // A single SaveChanges commits every change from the loops together.
                context.SaveChanges();
            }
        }

        public override string ApplicationName
        {
            get
            {
                return "/";
            }
            set
            {

                throw new System.NotImplementedException();
            }
        }

        private static string GetConfigValue(string configValue, string defaultValue)
        {
            return string.IsNullOrEmpty(configValue) ? defaultValue : configValue;
        }

        public override void CreateRole(string roleName)
        {
            throw new System.NotImplementedException();
        }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            throw new System.NotImplementedException();
        }

        public override string[] FindUsersInRole(string roleName, string UserNameToMatch)
        {
            var result = new System.Collections.Generic.List<string>();

            using (var context = new Db())
            {
                
                // Both names are compared for exact equality, so only rows for exactly
                // UserNameToMatch that also hold roleName are returned.
                foreach (var obj in context.Users.Where(r => r.Role == roleName && r.UserName == UserNameToMatch))
                {
                    result.Add(obj.UserName);
                    
                }
                
            }

            return result.ToArray();
        }
        public override string[] GetAllRoles()
        {
            var result = new System.Collections.Generic.List<string>();
            using(var context = new Db())
            {
                // Roles exist only as values on user rows, so a role that no user holds is never
                // listed; Distinct removes repeats.
                result.AddRange( context.Users.Select(r=>r.Role).Distinct());
            }
            return result.ToArray();
        }

        public override string[] GetRolesForUser(string UserName)
        {
            var result = new System.Collections.Generic.List<string>();

            using (var context = new Db())
            {
               
                // Only the first row with this name supplies a role, because break stops the loop
                // after it; an unknown user gives an empty list before the admin rule below.
                foreach (var obj in context.Users.Where(r => r.UserName == UserName))
                {
                    result.Add(obj.Role);
                    break;
                }
            }

            // The user "admin", in any case, always holds the Admin role, and holds it once.
            if (UserName.ToLowerInvariant() == "admin" && !result.Contains("Admin"))
                result.Add("Admin");

            return result.ToArray();
        }

        public override string[] GetUsersInRole(string roleName)
        {
            var result = new System.Collections.Generic.List<string>();
            using (var context = new Db())
            {
                // Lists every user whose Role equals roleName exactly.
                foreach (var obj in context.Users.Where(r => r.Role == roleName))
                {
                    result.Add(obj.UserName);
                }
            }
            return result.ToArray();
        }

        public override bool IsUserInRole(string UserName, string roleName)
        {
            var result = new System.Collections.Generic.List<string>();

            using (var context = new Db())
            {
                // Reads only the first matching row's Role, so an unknown user yields an empty
                // list and the method returns false.
                foreach (var obj in context.Users.Where(r => r.UserName == UserName))
                {
                    result.Add(obj.Role);
                    break;
                }
            }

            return result.Contains(roleName);
        }

        public override void RemoveUsersFromRoles(string[] UserNames, string[] roleNames)
        {
            throw new System.NotImplementedException();
        }

        public override bool RoleExists(string roleName)
        {
            var result = new System.Collections.Generic.List<string>();
            using (var context = new Db())
            {
                // Builds the same derived role set as GetAllRoles, so a role exists only while
                // some user holds it.
                result.AddRange(context.Users.Select(r => r.Role).Distinct());
            }
            return result.Contains(roleName);
        }
    }
}
