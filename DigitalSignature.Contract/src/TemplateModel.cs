/*
 * Holds a saved template: its id, name, description, URL, creation time and whether it is
 * selected.
 */
using System;

namespace DigitalSignature.Contract
{
    public class TemplateModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public DateTime Createdon { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Lists show a profile by its name.
        /// </summary>
        public override string ToString()
        {
            // Returns null when Name was never set.
            return Name;
        }
    }
}
