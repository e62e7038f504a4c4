/*
 * Defines the base page entity, which keeps a title and a list of form fields serialized as XML in
 * a single string.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Web.Mvc;
using System.Xml.Serialization;

namespace Synoro.Models
{
    /// <summary>
    /// The base of the site's pages, all in one table.
    /// </summary>
    public abstract class AbstractPage
    {
        public int ID { get; set; }
        [Required]
        public string Title { get; set; }
        // The page's form-field list as XML.
        [AllowHtml]
        public string XmlData { get; set; }

        public List<T> GetDataFromXML<T>()
        {
            // A null or empty XmlData yields a new empty list instead of a deserialization error.
            if (string.IsNullOrEmpty(XmlData))
                return new List<T>();
            // The XML must have been written for a List of the same T, as SetDataToXML writes it.
            return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(new StringReader(XmlData));
        }

        public void SetDataToXML<T>(List<T> list)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(List<T>)).Serialize(writer, list);
            // Replaces the whole XmlData with the newly serialized list.
            XmlData = writer.ToString();
        }
    }

    public class ActionPage : AbstractPage
    {
    }
}
