/*
 * Holds one form field: an ID, a sort position and a name.
 */
namespace Synoro.Models
{
    public class FormFild
    {
        public int ID { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
    }
}
