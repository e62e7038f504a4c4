/*
 * A stored user name with the single role it holds.
 */
namespace Synoro.Models
{
    public class User
    {
        public int ID { get; set; }
        public string UserName { get; set; }
        public string Role { get; set; }
    }
}
